/*
 * Flags over one Mk2 control byte. All eight bits are named, so any byte value maps to a
 * combination of names.
 */
using System;

namespace Sylenix.EpdReader.CommandLayer.Mk2
{
    [Flags]
    public enum GeneralControl : byte
    {
        StartDetectorTest = 0x1,
        IssueCausesOn = 0x2,
        DisableAbuseAlarm = 0x4,
        DisableDoseThreshAdjust = 0x8,
        DisableRateThreshAdjust = 0x10,
        TelemetryAutoTransmit = 0x20,
        TelemetryListen = 0x40,
        PreventOnFromButton = 0x80
    }
}
