/*
 * Measurement source bound to RadFlashMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.RadFlash;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class RadFlashMeasurementSource : MeasurementSource<RadFlashMeasurement>
{
}
