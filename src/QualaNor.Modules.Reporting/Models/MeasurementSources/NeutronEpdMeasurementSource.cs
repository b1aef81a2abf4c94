/*
 * Measurement source bound to NeutronEpdMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.Epd.Neutron;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class NeutronEpdMeasurementSource : MeasurementSource<NeutronEpdMeasurement>
{
}
