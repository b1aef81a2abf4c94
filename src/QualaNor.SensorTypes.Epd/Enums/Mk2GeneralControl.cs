/*
 * Names eight control settings, each on its own bit of one byte, from 0x01 up to 0x80.
 */
namespace QualaNor.SensorTypes.Epd.Enums
{
    public enum Mk2GeneralControl : byte
    {
        StartDetectorTest = 0x01,
        IssueCausesOn = 0x02,
        DisableAbuseAlarm = 0x04,
        DisableDoseThreshAdjust = 0x08,
        DisableRateThreshAdjust = 0x10,
        TelemetryAutoTransmit = 0x20,
        TelemetryListen = 0x40,
        PreventOnFromButton = 0x80
    }
}
