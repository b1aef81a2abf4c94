/*
 * USB vendor IDs, paired with KnownProductIDs to identify a device; Seeed is the vendor
 * CombinedReader checks for.
 */
namespace Sylenix.IO.Ports.ComPort.Internal;

public static class KnownVendorIDs
{
    public const ushort FTDI = 0x0403;
    public const ushort Brimerel = 0x0EBB;
    public const ushort Sylenix = 0x0483;
    public const ushort Prolific = 0x067B;
    public const ushort BleuIo = 0x2DCF;
    public const ushort Seeed = 0x2886;
    public const ushort Cypress = 0x04B4;
}
