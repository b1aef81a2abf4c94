/*
 * Sensor results expose a settable ID, serial number and timestamp.
 */
using System;

namespace QualaNor.SensorTypes
{
    public interface ISensorResult
    {
        Guid ID { get; set; }
        string SerialNo { get; set; }
        DateTimeOffset Timestamp { get; set; }
    }
}
