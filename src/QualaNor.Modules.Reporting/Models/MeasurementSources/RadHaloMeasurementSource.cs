/*
 * Measurement source bound to RadHaloMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.RadHalo;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class RadHaloMeasurementSource : MeasurementSource<RadHaloMeasurement>
{
}
