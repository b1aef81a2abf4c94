/*
 * Makes the generic reference point index filter concrete for the base ReferencePoint type, adds
 * no members, and marks it as a search filter.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Interfaces;
using QualaNor.Modules.Survey.Models.Filters.Abstractions;

namespace QualaNor.Modules.Survey.Models.Filters
{
    [JSViewModel]
    public class ReferencePointIndexFilter : ReferencePointIndexFilter<ReferencePoint>, ISearchFilter
    {
    }
}
