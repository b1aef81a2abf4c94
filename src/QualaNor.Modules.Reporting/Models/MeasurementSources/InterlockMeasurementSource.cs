/*
 * Measurement source bound to InterlockMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.Interlock;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class InterlockMeasurementSource : MeasurementSource<InterlockMeasurement>
{
}
