/*
 * Holds one batch move record for editing, with its instrument move records and an optional shared
 * asset type.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.MeltaVio.Controllers;

[JSViewModel]
public class BatchMoveRecordEditViewModel
{
    public BatchMoveRecord BatchMoveRecord { get; set; }
    public ICollection<InstrumentMoveRecordEditViewModel> MoveRecords { get; set; }
    public Guid? CommonAssetTypeId { get; set; }
}
