namespace Sylenix.IO.Bluetooth.Internals;

/// <summary>
/// Provides constants that are needed by various classes.
/// </summary>
public static class BluetoothConstants
{
   /// <summary>
   /// The "Company Identifiers" as assigned by the Bluetooth SIG. This is company code ID for Brimerel, the company who provided the Bluetooth radio for the RadEye
   /// </summary>
   public const UInt16 BRIMEREL_MANUFACTURER_ID = 0x0315;

   /// <summary>
   /// The custom "Company Identifier" that the TruDose puts in its manufacturer data group to identify itself as a TruDose product.
   /// </summary>
   public const UInt16 TRUDOSE_BUSINESS_AND_PRODUCT_ID = 0x0101;

   /// <summary>
   /// The custom "Company Identifier" that the RadEye puts in its manufacturer data group to identify itself as a RadEye product.
   /// </summary>
   public const UInt16 RADEYE_BUSINESS_AND_PRODUCT_ID = 0x0201;

   /// <summary>
   /// The "Company Identifiers" as assigned by the Bluetooth SIG. This is company code ID for Silicon Labs, the company who built the Bluetooth radio for the RadFlash
   /// </summary>
   public const UInt16 SILABS_MANUFACTURER_ID = 0x02FF;

   /// <summary>
   /// The custom "Company Identifier" that the RadFlash puts in its manufacturer data group to identify itself as a RadFlash.
   /// </summary>
   public const Byte RADFLASH_PRODUCT_ID = 0x50;

   /// <summary>
   /// The Prefix for a RadFlash device name that uses the PM1630 module.
   /// </summary>
   /// <remarks>The name on a PM1630 always ends in a serial number</remarks>
   public const String RADFLASH_NAME_PREFIX = "PM1630";

   /// <summary>
   /// RadFlash service UUID prefix. The Silicon Labs and product ids above repeat those in
   /// RadFlashEpd, and RadFlashAdvertisementParser reads the RadFlashEpd copies, so changing them
   /// here alone does not change matching.
   /// </summary>
   public const UInt16 RADFLASH_SERVICE_UUID_PREFIX = 0x2350;
}
