/*
 * Records the option chosen for an OptionMovePrompt. When the prompt is loaded, Validate requires
 * a choice if the prompt is required and checks that any choice is one of the prompt's options.
 */
using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;

namespace QualaNor.Core.DbModels.MovePrompts;

[JSViewModel]
public class OptionMovePromptValue : MovePromptValue
{
    public override Type MovePromptType => typeof(OptionMovePrompt);

    public string SelectedOption { get; set; }

    public override void Validate()
    {
        base.Validate();

        if (this.MovePrompt != null)
        {
            if (this.MovePrompt.IsRequired && this.SelectedOption == null)
                throw new ValidationException(
                    $"An {typeof(OptionMovePromptValue).Name} must have a {nameof(SelectedOption)} when its corresponding {typeof(MovePrompts.Abstractions.MovePrompt).Name} is marked as required.");

            // By this point base.Validate has already thrown if the loaded prompt is not exactly
            // an OptionMovePrompt.
            var optionsPrompt = (OptionMovePrompt) this.MovePrompt;

            // Contains uses an exact, case-sensitive string match; a null choice on an optional
            // prompt passes.
            if (this.SelectedOption != null && optionsPrompt.Options.Contains(this.SelectedOption) == false)
                throw new ValidationException("'" + this.SelectedOption + "' is invalid because it is not in the collection of available options.");
        }
    }
}
