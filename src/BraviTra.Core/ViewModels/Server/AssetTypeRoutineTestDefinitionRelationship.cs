using BraviTra.Core.ViewModels.Server.Abstract;
using BraviTra.Core.ViewModels.Server.RoutineTesting.Abstractions;
using QualaNor.SensorTypes;

namespace BraviTra.Core.ViewModels.Server;

/// <summary>
/// Join entity linking an asset type to a routine test definition, keyed by both foreign keys.
/// </summary>
public class AssetTypeRoutineTestDefinitionRelationship : Entity
{
    private Guid assetTypeId;
    private AssetType assetType;
    private Guid routineTestDefinitionId;
    private RoutineTestDefinition routineTestDefinition;

    /// <summary>
    /// A foreign key relationship that references the <see cref="Identifiable.ID"/> property of <see cref="AssetType"/>.
    /// The corresponding navigation property is <see cref="AssetType"/>.
    /// </summary>
    public virtual Guid AssetTypeId { get => assetTypeId; set => SetProperty(ref assetTypeId, value); }
    /// <summary>
    /// A foreign key relationship that references the <see cref="Identifiable.ID"/> property of <see cref="RoutineTestDefinition"/>.
    /// The corresponding navigation property is <see cref="RoutineTestDefinition"/>.
    /// </summary>
    public virtual Guid RoutineTestDefinitionId { get => routineTestDefinitionId; set => SetProperty(ref routineTestDefinitionId, value); }

    public virtual AssetType AssetType { get => assetType; set => SetProperty(ref assetType, value); }
    public virtual RoutineTestDefinition RoutineTestDefinition { get => routineTestDefinition; set => SetProperty(ref routineTestDefinition, value); }

    /// <summary>
    /// Overridden to print a simple textual representation of the model, the format of the string will change in future and should not
    /// be relied upon to parse.
    /// </summary>
    /// <returns>A string value representing the model</returns>
    public override string ToString()
    {
        // Both navigation properties must be loaded for the combined text; with either missing the
        // base representation is used.
        if (RoutineTestDefinition != null && AssetType != null)
        {
            return $"{AssetType} {RoutineTestDefinition}";
        }

        return base.ToString();
    }
}
