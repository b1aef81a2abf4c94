/*
 * Identifier values that OnScanNext compares with the leading manufacturer-data bytes to accept a
 * packet and pick its provider.
 */
namespace BraviTra.Telemetry.Bluetooth.Models;

public static class BluetoothConstants
{
    public const ushort BRIMEREL_MANUFACTURER_ID = 0x0315;
    public const ushort TRUDOSE_BUSINESS_AND_PRODUCT_ID = 0x0101;
    public const ushort RADEYE_BUSINESS_AND_PRODUCT_ID = 0x0201;
    public const ushort SILABS_MANUFACTURER_ID = 0x02FF;
    public const byte RADFLASH_PRODUCT_ID = 0x50;
}
