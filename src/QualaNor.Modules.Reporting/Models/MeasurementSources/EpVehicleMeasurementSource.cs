/*
 * Measurement source bound to EpVehicleMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.EpVehicle;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class EpVehicleMeasurementSource : MeasurementSource<EpVehicleMeasurement>
{
}
