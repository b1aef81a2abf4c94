/*
 * Links a sample point to a sensor with a timestamp and a sample number; both navigations are left
 * out of JSON.
 */
using Sylenix.CS.Attributes;
using Sylenix.Serialization.Converters;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.SamplePoints;

[JSViewModel]
public class SamplePointMeasurement : DbEntity
{
    public Guid SamplePointId { get; set; }

    public Guid SensorId { get; set; }

    /// <summary>
    /// Serialized through PreciseIsoDateTimeConverter with the argument 7 instead of Newtonsoft's
    /// default date handling.
    /// </summary>
    [JsonConverter(typeof(PreciseIsoDateTimeConverter), 7)]
    public DateTime? Timestamp { get; set; }

    public string SampleNumber { get; set; }

    [JsonIgnore]
    public virtual SamplePoint? SamplePoint { get; set; }

    [JsonIgnore]
    public virtual Sensor? Sensor { get; set; }
}
