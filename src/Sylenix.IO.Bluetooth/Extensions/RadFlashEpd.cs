namespace Sylenix.IO.Bluetooth.Extensions;

/// <summary>
/// Contains definitions or constants related to the RadFlash dosemeter.
/// </summary>
internal static class RadFlashEpd
{
   /// <summary>
   /// The "Company Identifiers" as assigned by the Bluetooth SIG. This is company code ID for Silicon Labs, the company who built the Bluetooth radio for the RadFlash
   /// </summary>
   public const UInt16 SILABS_MANUFACTURER_ID = 0x02FF;

   /// <summary>
   /// The custom "Company Identifier" that the RadFlash puts in its manufacturer data group to identify itself as a PM1703RDW.
   /// </summary>
   public const Byte RADFLASH_PRODUCT_ID = 0x50;
}
