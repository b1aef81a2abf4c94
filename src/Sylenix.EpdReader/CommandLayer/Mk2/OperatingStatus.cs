/*
 * Names all eight bits of the Mk2 operating status byte. Without [Flags], combined values print as
 * plain numbers.
 */
namespace Sylenix.EpdReader.CommandLayer.Mk2
{
    public enum OperatingStatus : byte
    {
        DetectorsOn = 0x1,
        AdsAllowOff = 0x2,
        EpdIssued = 0x4,
        AdsIssued = 0x8,
        Locked = 0x10,
        DetTestActive = 0x20,
        EverySecCounts = 0x40,
        EpdNotValid = 0x80
    }
}
