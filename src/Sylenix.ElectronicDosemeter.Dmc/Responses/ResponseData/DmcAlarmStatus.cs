/*
 * Bit flags for a 32-bit alarm status word, so several alarms and warnings may be set together.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData
{
    [Flags]
    internal enum DmcAlarmStatus : uint
    {
        /// <summary>
        /// HasFlag(NoAlarm) is true for every value, so compare with NoAlarm to test for no alarm.
        /// </summary>
        NoAlarm = 0x00000000,
        DoseSaturation = 0x00000001,
        DoseAlarm = 0x00000002,
        DoseRateAlarm = 0x00000004,
        DoseWarning = 0x00000008,
        DoseRateWarning = 0x00000010,
        RuntimeWarning = 0x00000020,
        IntegrationTimeSaturation = 0x00000040,
        WarningsAcknowledged = 0x00000100,
        RemainingTimeAlarm = 0x00000800,
        RateSaturation = 0x00100000,
    }
}
