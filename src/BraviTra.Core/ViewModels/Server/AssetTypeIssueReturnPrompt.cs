using Newtonsoft.Json;
using BraviTra.Core.ViewModels.Server.RoutineTesting.Abstractions;
using QualaNor.SensorTypes;

namespace BraviTra.Core.ViewModels.Server;

/// <summary>
/// Prompt shown for a given asset type, optionally tied to the routine test definition used to test
/// assets of that type.
/// </summary>
public class AssetTypeIssueReturnPrompt : IssueReturnPrompt
{
    private AssetType assetType;
    private Guid assetTypeId;
    private RoutineTestDefinition routineTestDefinition;
    private Guid? routineTestDefinitionId;
    private IssueReturnPromptConfiguration issueReturnPromptConfiguration;

    /// <summary>
    /// Ignored because this type does not implement AssetType
    /// </summary>
    [JsonIgnore]
    public AssetType AssetType => Sensor.SUPPORTED_SENSOR_TYPES.FirstOrDefault(m => m.ID == AssetTypeId);
    public Guid AssetTypeId { get => assetTypeId; set => SetProperty(ref assetTypeId, value); }
    /// <summary>
    /// This is the test definition that will be used to perform routine testing for assets of this asset type
    /// </summary>
    public RoutineTestDefinition RoutineTestDefinition { get => routineTestDefinition; set => SetProperty(ref routineTestDefinition, value); }
    /// <summary>
    /// Nullable, so an asset type prompt may exist without any routine test definition.
    /// </summary>
    public Guid? RoutineTestDefinitionId { get => routineTestDefinitionId; set => SetProperty(ref routineTestDefinitionId, value); }

    public override string ToString() => Name;
}
