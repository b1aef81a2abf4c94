/*
 * Measurement source bound to Adr1500Measurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.Adr1500;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class Adr1500MeasurementSource : MeasurementSource<Adr1500Measurement>
{
}
