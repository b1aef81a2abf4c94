/*
 * Non-generic row type for the mixed routine test definitions index, fixed to the
 * RoutineTestDefinition base type.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Modules.RoutineTesting.Controllers.Abstractions;

namespace QualaNor.Modules.RoutineTesting.Controllers;

[JSViewModel]
public class RoutineTestDefinitionIndexRowViewModel : RoutineTestDefinitionIndexRowViewModel<RoutineTestDefinition>
{
}
