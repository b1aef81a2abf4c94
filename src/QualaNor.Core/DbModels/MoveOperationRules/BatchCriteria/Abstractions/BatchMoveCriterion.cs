/*
 * Base for criteria that judge a whole batch move: subclasses implement Evaluate, and this class
 * carries the identity, timestamps, sync source IDs and link to the owning BatchMoveOperationRule.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions;

[JSViewModel]
public abstract class BatchMoveCriterion : ISyncableEntity
{
    public abstract bool Evaluate(BatchMoveRecord moveOperation);

    protected BatchMoveCriterion()
    {
        // The key is made here rather than by the database, matching DatabaseGeneratedOption.None,
        // so a new criterion has its ID before it is saved.
        this.ID = Guid.NewGuid();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public Guid ID { get; set; }
    public DateTimeOffset DateCreated { get; set; }
    public DateTimeOffset DateModified { get; set; }
    public DateTimeOffset DateSyncCreated { get; set; }
    public DateTimeOffset DateSyncModified { get; set; }
    public Guid? SyncSourceCreatedId { get; set; }
    public Guid? SyncSourceModifiedId { get; set; }
    [JsonIgnore]
    public virtual BatchMoveOperationRule MoveOperationRule { get; set; }
    public Guid MoveOperationRuleId { get; set; }
}
