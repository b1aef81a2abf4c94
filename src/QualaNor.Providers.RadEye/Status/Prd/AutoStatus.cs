/*
 * Bit masks for the PRD 16-bit auto-status word. They add dose (0x08) and NBR (0x10) alarms to the
 * G10 set.
 */
using System;

namespace QualaNor.Providers.RadEye.Status.Prd
{
    [Flags]
    internal enum AutoStatus
    {
        Overload = 0x02,
        CountRateOrDoseRateOrLevelAlarm = 0x04,
        DoseAlarm = 0x08,
        NbrAlarm = 0x10,
        BatteryVoltageLow = 0x20,
    }
}
