/*
 * Adds a completeness flag and the time range that the client refetches from history when that
 * flag is false.
 */
using QualaNor.TableStorage;

namespace BraviTra.Core.SignalR;

public class RealTimeMeasurementPacket : MeasurementPacket {
    public bool PacketContainsAllUpdates { get; set; }
    public DateTime MeasurementsFrom { get; set; }
    public DateTime MeasurementsTo { get; set; }

    public DateTime LastMeasurement { get; set; }
}
