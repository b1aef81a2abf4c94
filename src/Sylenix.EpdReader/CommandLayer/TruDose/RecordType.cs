/*
 * Byte codes for record kinds. Values 7 and 11 to 15 are unnamed. Warning, alarm and overrange
 * records sit together from 24 to 29, apart from the plain Dose record at 16.
 */
namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public enum RecordType : byte
    {
        UnInitialized = 0,
        DoseCleared = 1,
        SwitchOn = 2,
        SwitchOff = 3,
        Issue = 4,
        Return = 5,
        Sync = 6,
        ChangeDoseIncrement = 8,
        ChangeInterval = 9,
        ChangeEnables = 10,
        Dose = 16,
        DoseWarn = 24,
        DoseAlarm = 25,
        DoseOverrange = 26,
        RateWarn = 27,
        RateAlarm = 28,
        RateOverrange = 29
    }
}
