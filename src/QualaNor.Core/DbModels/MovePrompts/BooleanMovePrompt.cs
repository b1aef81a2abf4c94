/*
 * Declares a yes/no move prompt whose answers are stored as BooleanMovePromptValue records.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;

namespace QualaNor.Core.DbModels.MovePrompts;

[JSViewModel]
public class BooleanMovePrompt : MovePrompt
{
    public override Type MovePromptValueType => typeof(BooleanMovePromptValue);
}
