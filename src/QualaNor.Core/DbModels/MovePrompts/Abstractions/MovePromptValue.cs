/*
 * Base for an answer to a MovePrompt, attached to a whole batch move record or to one instrument
 * move record. MovePromptType names the prompt class the answer must pair with, and Validate
 * enforces both the record link and that pairing; subclasses extend it.
 */
using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.MovePrompts.Abstractions;

[JSViewModel]
public abstract class MovePromptValue : DbEntity, IValidatableEntity
{
    public abstract Type MovePromptType { get; }

    [JsonIgnore]
    public virtual BatchMoveRecord BatchMoveRecord { get; set; }
    public Guid? BatchMoveRecordId { get; set; }

    [JsonIgnore]
    public virtual InstrumentMoveRecord MoveRecord { get; set; }
    public Guid? MoveRecordId { get; set; }

    [JsonIgnore]
    public virtual MovePrompt MovePrompt { get; set; }
    public Guid MovePromptId { get; set; }

    public virtual void Validate()
    {
        // Each move prompt value must have a batch or instrument move record
        if (this.BatchMoveRecordId == null && this.MoveRecordId == null)
            throw new ValidationException(
                $"A {nameof(MovePromptValue)} must have either a {nameof(BatchMoveRecord)} or a {nameof(InstrumentMoveRecord)} associated with it.");

        // The pairing check is skipped when the prompt is not loaded, and GetType must match
        // exactly, so a subclass of the expected prompt type fails.
        if (this.MovePrompt != null && this.MovePrompt.GetType() != this.MovePromptType)
            throw new ValidationException(
                $"A {this.GetType().Name} must be related to a {this.MovePromptType.Name}.");
    }
}
