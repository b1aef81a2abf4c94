/*
 * Pairs a batch move record with a count of its move records.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.MeltaVio.Controllers;

[JSViewModel]
public class BatchMoveRecordIndexRowViewModel
{
    public BatchMoveRecord BatchMoveRecord { get; set; }
    public int MoveRecordCount { get; set; }
}
