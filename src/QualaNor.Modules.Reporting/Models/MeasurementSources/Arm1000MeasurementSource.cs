/*
 * Measurement source bound to Arm1000Measurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.Arm1000;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class Arm1000MeasurementSource : MeasurementSource<Arm1000Measurement>
{
}
