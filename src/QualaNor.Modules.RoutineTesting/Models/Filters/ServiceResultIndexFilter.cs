/*
 * Declares an index filter for ServiceResult. It has no members of its own and inherits everything
 * from the generic result filter base.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Modules.RoutineTesting.Models.Filters.Abstractions;

namespace QualaNor.Modules.RoutineTesting.Models.Filters
{
    [JSViewModel]
    public class ServiceResultIndexFilter : RoutineTestResultIndexFilter<ServiceResult>
    {
    }
}
