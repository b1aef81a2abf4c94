/*
 * Measurement source bound to PackEyeMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.PackEye;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class PackEyeMeasurementSource : MeasurementSource<PackEyeMeasurement>
{
}
