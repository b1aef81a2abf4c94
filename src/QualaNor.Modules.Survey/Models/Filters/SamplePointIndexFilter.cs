/*
 * Makes the generic sample point index filter concrete for the abstract SamplePoint base type,
 * adding no members.
 */
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Modules.Survey.Models.Filters.Abstractions;
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Survey.Models.Filters
{
    [JSViewModel]
    public class SamplePointIndexFilter : SamplePointIndexFilter<SamplePoint>
    {
    }
}
