/*
 * Base for rules on a moved asset: each criterion names a Sensor property that subclasses test
 * against the asset of a move record. The property is resolved on the Sensor type on every access,
 * and validation only checks that the name resolves.
 */
using System.Reflection;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria.Abstractions;

[JSViewModel]
public abstract class AssetMoveCriterion :IValidatableEntity, ISyncableEntity
{
	public abstract bool Evaluate(InstrumentMoveRecord moveOperation);

	protected AssetMoveCriterion()
	{
		// The ID is assigned here because the store does not generate it.
		ID = Guid.NewGuid();
	}

	[DatabaseGenerated(DatabaseGeneratedOption.None)]
	public Guid ID { get; set; }

	public DateTimeOffset DateCreated { get; set; }

	public DateTimeOffset DateModified { get; set; }

	public DateTimeOffset DateSyncCreated { get; set; }

	public DateTimeOffset DateSyncModified { get; set; }

	public Guid? SyncSourceCreatedId { get; set; }

	public Guid? SyncSourceModifiedId { get; set; }

	[Display("AssetMoveCriterion_PropertyName", typeof(LocalizedText))]
	public string PropertyName { get; set; }

	[JsonIgnore]
	[Display("AssetMoveCriterion_Property", typeof(LocalizedText))]
	public PropertyInfo Property
	{
		get
		{
			// An unknown name raises NullReferenceException with the name, and a null name makes
			// GetProperty throw ArgumentNullException.
			return typeof(Sensor).GetProperty(PropertyName) ?? throw new NullReferenceException($"Unable to find property with name '{PropertyName}' on object of type {typeof(Sensor).FullName}.");
		}
	}
    [JsonIgnore] public virtual AssetMoveOperationRule MoveOperationRule { get; set; }
	public Guid MoveOperationRuleId { get; set; }

    public virtual void Validate()
    {
        _ = Property; // Ensure that the property exists on sensors
    }
}
