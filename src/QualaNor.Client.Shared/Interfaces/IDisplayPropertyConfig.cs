/*
 * Describes how one sensor type, identified by SensorTypeId, displays up to four measurands, each
 * through a MeasurandDisplayConfig, plus read-only names for its primary and secondary
 * measurements.
 */
using QualaNor.Client.Shared.Models;
using System;

namespace QualaNor.Client.Shared.Interfaces
{
    public interface IDisplayPropertyConfig
    {
        Guid SensorTypeId { get; set; }
        MeasurandDisplayConfig PrimaryMeasurandDisplayConfig { get; set; }
        MeasurandDisplayConfig SecondaryMeasurandDisplayConfig { get; set; }
        MeasurandDisplayConfig TertiaryMeasurandDisplayConfig { get; set; }
        MeasurandDisplayConfig QuaternaryMeasurandDisplayConfig { get; set; }
        string PrimaryMeasurementName { get; }
        string SecondaryMeasurementName { get; }
    }
}
