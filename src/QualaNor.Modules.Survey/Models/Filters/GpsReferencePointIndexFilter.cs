/*
 * Makes the generic reference point index filter concrete for GPS reference points, adds no
 * members, and marks it as a search filter.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Interfaces;
using QualaNor.Modules.Survey.Models.Filters.Abstractions;

namespace QualaNor.Modules.Survey.Models.Filters
{
    [JSViewModel]
    public class GpsReferencePointIndexFilter : ReferencePointIndexFilter<GpsReferencePoint>, ISearchFilter
    {
    }
}
