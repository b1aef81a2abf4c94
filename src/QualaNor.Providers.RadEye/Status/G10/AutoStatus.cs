/*
 * Bit masks the G10 StatusConverter uses to decode and build the 16-bit auto-status word.
 */
using System;

namespace QualaNor.Providers.RadEye.Status.G10
{
    [Flags]
    internal enum AutoStatus
    {
        Overload = 0x02,
        CountRateOrDoseRateOrLevelAlarm = 0x04,
        BatteryVoltageLow = 0x20,
    }
}
