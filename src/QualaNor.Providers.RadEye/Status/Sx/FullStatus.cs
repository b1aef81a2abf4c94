/*
 * Bit masks for the SX 32-bit full-status word. Every value matches the G10 layout bit for bit,
 * including the combined alarm at 0x010000 and the threshold alarms at bits 20–23.
 */
using System;

namespace QualaNor.Providers.RadEye.Status.Sx
{
    [Flags]
    internal enum FullStatus
    {
        HvError = 0x001,
        DetectorError = 0x002,
        LowBatteryVoltage = 0x004,
        WatchdogError = 0x010,
        EepromChecksumError = 0x020,

        IsAlarmThresholdReadOnly = 0x0001000,
        IsOverloadEnabled = 0x0002000,
        IsTemperatureDisplayEnabled = 0x0004000,

        ActitivityOrDoseRateOrDoseAlarm = 0x010000,

        DoseRateThresholdAlarm1 = 0x100000,
        DoseRateThresholdAlarm2 = 0x200000,
        DoseThresholdAlarm1 = 0x400000,
        DoseThresholdAlarm2 = 0x800000,
    }
}
