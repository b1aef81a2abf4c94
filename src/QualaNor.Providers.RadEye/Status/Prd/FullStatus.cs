/*
 * Bit masks for the PRD 32-bit full-status word: low bits for hardware faults, bits 8–10 display
 * mode, 12–15 configuration, 16–18 rate, dose and safety alarms, and 20–25 threshold and energy
 * alarms.
 */
using System;

namespace QualaNor.Providers.RadEye.Status.Prd
{
    [Flags]
    internal enum FullStatus
    {
        HvError = 0x001,
        DetectorError = 0x002,
        LowBatteryVoltage = 0x004,
        WatchdogError = 0x010,
        EepromChecksumError = 0x020,

        /// <summary>
        /// The Prd StatusConverter neither reads nor writes these display-mode bits or the
        /// configuration bits below.
        /// </summary>
        DisplayModeLevel = 0x100,
        DisplayModeCountRate = 0x200,
        DisplayModeDoseRate = 0x400,

        IsAlarmThresholdReadOnly = 0x0001000,
        IsOverloadEnabled = 0x0002000,
        IsTemperatureDisplayEnabled = 0x0004000,
        IsDoseRateInCps = 0x0008000,

        /// <summary>
        /// Unlike the G10 word, rate and dose alarms have separate bits here.
        /// </summary>
        RateAlarm = 0x010000,
        DoseAlarm = 0x020000,
        SafetyAlarm = 0x040000,

        DoseRateThresholdAlarm1 = 0x100000,
        DoseRateThresholdAlarm2 = 0x200000,
        DoseThresholdAlarm1 = 0x400000,
        DoseThresholdAlarm2 = 0x800000,
        LowEnergyAlarm = 0x1000000,
        HighEnergyAlarm = 0x2000000,
    }
}
