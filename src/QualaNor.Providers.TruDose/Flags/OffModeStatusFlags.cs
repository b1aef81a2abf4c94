/*
 * One-byte off-mode status mask; since NoAlarm is zero, HasFlag(NoAlarm) is always true, so test
 * for it with equality.
 */
using System;

namespace QualaNor.Providers.TruDose.Flags
{
    [Flags]
    public enum OffModeStatusFlags : byte
    {
        NoAlarm = 0,
        BatteryLow = 1,
        ClockSuspect = 0b100,
        EpdDisabled = 0b1000,
        CalDue = 0b10000
    }
}
