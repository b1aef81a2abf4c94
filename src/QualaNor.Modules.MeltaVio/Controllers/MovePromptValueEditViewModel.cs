/*
 * Pairs one stored prompt value with the move prompt it answers.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.MovePrompts;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;

namespace QualaNor.Modules.MeltaVio.Controllers;

[JSViewModel]
public class MovePromptValueEditViewModel
{
    public MovePromptValue PromptValue { get; set; }
    public MovePrompt MovePrompt { get; set; }
}
