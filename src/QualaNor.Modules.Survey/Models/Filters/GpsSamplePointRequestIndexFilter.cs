/*
 * Filters GPS sample point requests using only the inherited scope-managed entity filtering,
 * adding nothing of its own.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Survey.Models.Filters
{
    [JSViewModel]
    public class GpsSamplePointRequestIndexFilter : ScopeManagedEntityFilter<GpsSamplePointRequest>
    {
    }
}
