/*
 * Measurement source bound to Ams4Measurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.Ams4;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class Ams4MeasurementSource : MeasurementSource<Ams4Measurement>
{
}
