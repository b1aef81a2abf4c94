/*
 * Declares MovePrompt filter criteria: an active flag, asset type ids, a per-instrument flag and
 * move types. This class adds no BuildExpression override of its own.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;
using QualaNor.Modules.Abstractions;

namespace QualaNor.Modules.MeltaVio.Models.Filters;

[JSViewModel]
public class MovePromptIndexFilter : DbEntityIndexFilter<MovePrompt>
{
    public bool? IsActive { get; set; }
    public Guid? AssetTypeId { get; set; }
    public Guid[] AssetTypeIds { get; set; }
    public bool? IsPerInstrument { get; set; }
    public MoveType[] MoveTypes { get; set; }
}
