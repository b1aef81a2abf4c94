/*
 * USB product IDs for recognizing attached devices; CombinedReader matches SeeedXiaoNrf together
 * with KnownVendorIDs.Seeed. Most are ushort and the last four are uint, so comparisons with those
 * four widen to uint.
 */
namespace Sylenix.IO.Ports.ComPort.Internal;

public static class KnownProductIDs
{
    public const ushort TrudoseReader = 0x0340;
    public const ushort LTS = 0xA22B;
    public const ushort Link2Usb = 0x6001;
    public const ushort Bluetooth = 0xBBBB;
    public const ushort EpdMk2Ir = 0xDD90;
    public const ushort Usb2Serial = 0x2303;
    public const ushort Usb2SerialGc = 0x23A3;
    public const ushort BleuIo_SSD005 = 0x6002;
    public const uint SeeedXiao = 0x802F;
    public const uint SeeedXiaoNrf = 0x8044;
    public const uint LDM320 = 0x6010;
    public const uint LDM220 = 0x5500;
}
