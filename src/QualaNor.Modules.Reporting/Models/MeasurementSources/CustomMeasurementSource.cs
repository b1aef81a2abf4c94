/*
 * Open generic source for any IMeasurement type; adds no members.
 */
using QualaNor.Providers;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources;

public class CustomMeasurementSource<TMeasurement> : MeasurementSource<TMeasurement>
    where TMeasurement : IMeasurement
{
}
