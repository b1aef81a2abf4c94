/*
 * Passes a boolean asset value only when it equals the configured ComparisonValue, so a
 * ComparisonValue of false matches assets whose value is false, and true matches true.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria.Generic;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria;

[JSViewModel]
public class BooleanAssetMoveCriterion : AssetMoveCriterion<bool>
{
    [Display("BooleanAssetMoveCriterion_ComparisonValue", typeof(LocalizedText))]
    public bool ComparisonValue { get; set; }

    protected override bool Evaluate(bool value)
    {
        var result = value == ComparisonValue;
        return result;
    }
}
