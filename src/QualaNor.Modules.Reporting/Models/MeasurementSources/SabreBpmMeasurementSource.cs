/*
 * Measurement source bound to SabreBpmMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.SabreBpm;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class SabreBpmMeasurementSource : MeasurementSource<SabreBpmMeasurement>
{
}
