/*
 * Measurement source bound to Wam500Measurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.Wam500;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class Wam500MeasurementSource : MeasurementSource<Wam500Measurement>
{
}
