/*
 * Makes the generic sample point request index filter concrete for the abstract SamplePointRequest
 * type, adding no members.
 */
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Modules.Survey.Models.Filters.Abstractions;
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Survey.Models.Filters
{
    [JSViewModel]
    public class SamplePointRequestIndexFilter : SamplePointRequestIndexFilter<SamplePointRequest>
    {
    }
}
