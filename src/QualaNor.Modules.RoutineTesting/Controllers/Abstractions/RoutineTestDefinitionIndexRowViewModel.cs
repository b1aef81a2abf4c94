/*
 * Generic row for a routine test definitions index, pairing one definition of type
 * TRoutineTestDefinition with its asset types and failure state.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.SensorTypes;

namespace QualaNor.Modules.RoutineTesting.Controllers.Abstractions;

public class RoutineTestDefinitionIndexRowViewModel<TRoutineTestDefinition> where TRoutineTestDefinition : RoutineTestDefinition
{
    public TRoutineTestDefinition RoutineTestDefinition { get; set; }
    public AssetType[] AssetTypes { get; set; }
    public AssetState FailureState { get; set; }
}
