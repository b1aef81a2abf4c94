using QualaNor.SensorTypes.Models;
using System;
using System.Runtime.CompilerServices;

namespace QualaNor.Providers
{
    /// <summary>
    /// This interface contains common properties for devices that have GPS.
    /// </summary>
    public interface IGpsMeasurement
    {
        /// <summary>
        /// Timestamp here is not nullable, unlike GpsLocation.Timestamp.
        /// </summary>
        GpsLocation Location { get; set; }
        DateTime Timestamp { get; set; }
    }
}
