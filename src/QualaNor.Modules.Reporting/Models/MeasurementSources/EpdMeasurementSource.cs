/*
 * Measurement source bound to EpdMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.Epd;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class EpdMeasurementSource : MeasurementSource<EpdMeasurement>
{
}
