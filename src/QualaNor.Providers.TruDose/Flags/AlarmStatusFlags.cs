/*
 * Two-byte bit mask of alarm conditions held in the status frame's alarm field; several bits may
 * be set together.
 */
using System;

namespace QualaNor.Providers.TruDose.Flags
{
    [Flags]
    public enum AlarmStatusFlags : ushort
    {
        StayTimeExceeded = 1,
        ReturnForRead = 2,
        AbuseAlarm = 4,
        LowBattery = 8,
        TelemetryAlert = 0x10
    }
}
