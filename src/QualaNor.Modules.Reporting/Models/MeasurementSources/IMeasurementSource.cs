/*
 * Contract with a single read-only MeasurementType property of type Type.
 */
using System;

namespace QualaNor.Modules.Reporting.Models.MeasurementSources
{
    public interface IMeasurementSource
    {
        Type MeasurementType { get ; }
    }
}
