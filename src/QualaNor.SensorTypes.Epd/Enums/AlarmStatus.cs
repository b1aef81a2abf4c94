/*
 * Flags for alarm and warning conditions. Bits 0x1000 to 0x8000 are unused, and LostInternal sits
 * on the top bit, which BaseEpdResult stores as a negative int. IsAlarmed treats any set bit as an
 * alarm.
 */
using System;

namespace QualaNor.SensorTypes.Epd.Enums
{
    [Flags]
    public enum AlarmStatus : uint
    {
        DoseWarning = 0x00000001U,
        DoseAlarm = 0x00000002U,
        DoseOverrange = 0x00000004U,
        TotalDoseOverrange = 0x00000008U,
        RateWarning = 0x00000010U,
        RateAlarm = 0x00000020U,
        RateOverrange = 0x00000040U,
        PulseOverrange = 0x00000080U,
        LatchedRateWarning = 0x00000100U,
        LatchedRateAlarm = 0x00000200U,
        LatchedRateOverrange = 0x00000400U,
        LatchedPulseOverrange = 0x00000800U,
        StayTimeExceeded = 0x00010000U,
        ReturnForRead = 0x00020000U,
        AbuseAlarm = 0x00040000U,
        LowBattery = 0x00080000U,
        TelemetryAlert = 0x00100000U,

        /// <summary>
        /// No device bit reports lost internal memory; this bit is outside the status word.
        /// </summary>
        LostInternal = 0x80000000U
    }
}
