/*
 * Makes the generic sample point request index filter concrete for spatial sample point requests,
 * with no extra members.
 */
using QualaNor.Core.DbModels;
using QualaNor.Modules.Survey.Models.Filters.Abstractions;
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Survey.Models.Filters
{
    [JSViewModel]
    public class SpatialSamplePointRequestIndexFilter : SamplePointRequestIndexFilter<SpatialSamplePointRequest>
    {
    }
}
