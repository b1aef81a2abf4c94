/*
 * Base for a question asked in a batch move checklist. Each subclass names, through
 * MovePromptValueType, the MovePromptValue class that answers it, and the value classes read
 * IsRequired when they validate.
 */
using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.MovePrompts.Abstractions;

[JSViewModel]
public abstract class MovePrompt : DbEntity, IValidatableEntity
{
    public abstract Type MovePromptValueType { get; }

    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsRequired { get; set; }
    public bool IsPerInstrument { get; set; }

    [JsonIgnore]
    public virtual BatchMoveChecklist BatchMoveChecklist { get; set; }

    public Guid BatchMoveChecklistId { get; set; }
    
    public virtual void Validate()
    {
        // Only Description is required here; Name may be blank.
        if (string.IsNullOrWhiteSpace(this.Description))
        {
            throw new ValidationException(LocalizedText.MovePrompt_Exception_MovePromptsNeedADescription);
        }
    }
}
