/*
 * Declares a free-text move prompt whose answers are stored as TextMovePromptValue records.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;

namespace QualaNor.Core.DbModels.MovePrompts;

[JSViewModel]
public class TextMovePrompt : MovePrompt
{
    public override Type MovePromptValueType => typeof(TextMovePromptValue);
}
