/*
 * Bit masks for the G10 32-bit full-status word: low bits report hardware faults, bits 12–14
 * configuration, bit 16 a combined dose-or-rate alarm, and bits 20–23 threshold alarms.
 */
using System;

namespace QualaNor.Providers.RadEye.Status.G10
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
        /// The G10 StatusConverter neither reads nor writes these three configuration bits.
        /// </summary>
        IsAlarmThresholdReadOnly = 0x0001000,
        IsOverloadEnabled = 0x0002000,
        IsTemperatureDisplayEnabled = 0x0004000,

        DoseOrRateAlarm = 0x010000,

        DoseRateThresholdAlarm1 = 0x100000,
        DoseRateThresholdAlarm2 = 0x200000,
        DoseThresholdAlarm1 = 0x400000,
        DoseThresholdAlarm2 = 0x800000,
    }
}
