/*
 * Closes the generic definition filter over the RoutineTestDefinition base type. It reuses the
 * generic base's name, and C# tells the two apart by their type-parameter count.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Modules.RoutineTesting.Models.Filters.Abstractions;

namespace QualaNor.Modules.RoutineTesting.Models.Filters
{
    [JSViewModel]
    public class RoutineTestDefinitionIndexFilter : RoutineTestDefinitionIndexFilter<RoutineTestDefinition>
    {
    }
}
