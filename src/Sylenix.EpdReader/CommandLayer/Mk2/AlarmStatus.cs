/*
 * Single-bit byte values, one for each Mk2 dose or rate alarm.
 */
namespace Sylenix.EpdReader.CommandLayer.Mk2
{
    public enum AlarmStatus : byte
    {
        Hp10Dose1 = 0x01,
        Hp10Dose2 = 0x02,
        Hp07Dose = 0x04,
        Hp10Rate1 = 0x08,
        Hp10Rate2 = 0x10,
        Hp07Rate = 0x20
    }
}
