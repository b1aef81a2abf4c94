/*
 * Base for criteria that a threshold trigger evaluates one measurement at a time. Each criterion
 * carries sync metadata, the name of the measurement property it reads and the link to its owning
 * trigger.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using QualaNor.TableStorage;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels.EventTriggers;

[JSViewModel]
public abstract class EventTriggerCriterion : ISyncableEntity
{
	public abstract bool Evaluate(IStorageEntity measurement);

	public abstract string WriteEventDescription(IStorageEntity measurement);

	/// <summary>
	/// The store does not generate this value; the constructor assigns a new Guid.
	/// </summary>
	[DatabaseGenerated(DatabaseGeneratedOption.None)]
	public Guid ID { get; set; }

	public DateTimeOffset DateCreated { get; set; }

	public DateTimeOffset DateModified { get; set; }

	public DateTimeOffset DateSyncCreated { get; set; }

	public DateTimeOffset DateSyncModified { get; set; }

	public Guid? SyncSourceCreatedId { get; set; }

	public Guid? SyncSourceModifiedId { get; set; }

	public EventTriggerCriterion() { ID = Guid.NewGuid(); }

	public string PropertyName { get; set; }
	/// <summary>
	/// Subclasses reach the sensor type through this, so it must be loaded before Evaluate runs.
	/// </summary>
	[JsonIgnore] public virtual ThresholdEventTrigger EventTrigger { get; set; }
	public Guid EventTriggerId { get; set; }
}
