using QualaNor.SensorTypes.Models;
using QualaNor.TableStorage;

namespace QualaNor.Providers
{
    /// <summary>
    /// This interface contains common properties for all Sensor clients.
    /// </summary>
    public interface IMeasurement : IStorageEntity
    {
        MeasurementInfo Info { get; set; }
        MeasurementKind Kind { get; set; }
        /// <summary>
        /// Location may be null when GpsLocation.Parse was given an empty string.
        /// </summary>
        GpsLocation Location { get; set; }
    }
}
