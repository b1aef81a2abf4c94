/*
 * Non-generic row type for the service definitions index, marked with JSViewModel.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Modules.RoutineTesting.Controllers.Abstractions;

namespace QualaNor.Modules.RoutineTesting.Controllers;

[JSViewModel]
public class ServiceDefinitionIndexRowViewModel : RoutineTestDefinitionIndexRowViewModel<ServiceDefinition>
{
}
