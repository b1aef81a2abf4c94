/*
 * Measurement source bound to Rpc1000Measurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.Rpc1000;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class Rpc1000MeasurementSource : MeasurementSource<Rpc1000Measurement>
{
}
