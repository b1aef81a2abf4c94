/*
 * Measurement source bound to BioHarnessMeasurement, inheriting all query behaviour unchanged.
 */
using QualaNor.SensorTypes.BioHarness;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class BioHarnessMeasurementSource : MeasurementSource<BioHarnessMeasurement>
{
}
