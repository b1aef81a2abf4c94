/*
 * Bit masks for the SX auto-status word; 0x04 is one combined alarm bit, as its name lists.
 */
using System;

namespace QualaNor.Providers.RadEye.Status.Sx
{
    [Flags]
    internal enum AutoStatus
    {
        Overload = 0x02,
        ActitivityOrDoseRateOrDoseAlarm = 0x04,
        BatteryVoltageLow = 0x20,
    }
}
