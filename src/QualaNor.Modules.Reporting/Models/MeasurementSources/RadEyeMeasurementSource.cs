/*
 * Measurement source bound to RadEyeMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.RadEye;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class RadEyeMeasurementSource : MeasurementSource<RadEyeMeasurement>
{
}
