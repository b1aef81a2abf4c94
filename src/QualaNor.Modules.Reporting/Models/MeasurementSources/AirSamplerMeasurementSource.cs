/*
 * Measurement source bound to AirSamplerMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.AirSampler;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class AirSamplerMeasurementSource : MeasurementSource<AirSamplerMeasurement>
{
}
