/*
 * Passes a batch move only when all its records share one asset type; an empty batch gives zero
 * distinct types and fails.
 */
using System.Linq;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions;

namespace QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria;

[JSViewModel]
public class SingleSensorTypeBatchMoveCriterion : BatchMoveCriterion
{
    public override bool Evaluate(BatchMoveRecord moveOperation) =>
        moveOperation.MoveRecords.Select(m => m.Asset.AssetTypeId).Distinct().Count() == 1;
}
