/*
 * Measurement source bound to HeartRateMonitorMeasurement, inheriting all query behaviour
 * unchanged.
 */
using QualaNor.SensorTypes.HeartRateMonitor;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class HeartRateMonitorMeasurementSource : MeasurementSource<HeartRateMonitorMeasurement>
{
}
