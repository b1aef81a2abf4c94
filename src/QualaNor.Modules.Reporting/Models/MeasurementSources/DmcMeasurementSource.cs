/*
 * Measurement source bound to DmcMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.Dmc;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class DmcMeasurementSource : MeasurementSource<DmcMeasurement>
{
}
