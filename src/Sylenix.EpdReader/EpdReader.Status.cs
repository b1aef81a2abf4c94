/*
 * Holds one snapshot of a dosemeter's status: operating, error and alarm flags, issue count,
 * device clock, telemetry and chirp switches, plus an internal Mk2 configuration.
 */
using Sylenix.EpdReader.CommandLayer.TruDose;
using QualaNor.SensorTypes.Epd.Enums;

namespace Sylenix.EpdReader
{
    public class EpdStatus
    {
        public OperatingStatus OperatingStatus { get; set; }
        public ErrorStatus ErrorStatus { get; set; }
        public AlarmStatus AlarmStatus { get; set; }
        public ushort IssueCount { get; set; }
        public EpochTimeStamp EpdClock { get; set; }
        public bool IsTelemetryEnabled { get; set; }
        public bool IsChirpEnabled { get; set; }
        internal CommandLayer.Mk2.Mk2Config Mk2Config { get; set; }
    }
}
