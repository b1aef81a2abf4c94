/*
 * Holds one instrument move record for editing, with its asset, an optional probe and its prompt
 * values.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Modules.MeltaVio.Controllers;

[JSViewModel]
public class InstrumentMoveRecordEditViewModel
{
    public InstrumentMoveRecord MoveRecord { get; set; }
    public Asset Asset { get; set; }
    public Asset? Probe { get; set; }
    public ICollection<MovePromptValueEditViewModel> PromptValues { get; set; }
}
