/*
 * Makes the generic sample point index filter concrete for GPS sample points, with no extra filter
 * members.
 */
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Modules.Survey.Models.Filters.Abstractions;
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Survey.Models.Filters
{
    [JSViewModel]
    public class GpsSamplePointIndexFilter : SamplePointIndexFilter<GpsSamplePoint>
    {
    }
}
