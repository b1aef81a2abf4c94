/*
 * Groups asset move criteria into one rule that passes an instrument move record only when every
 * criterion passes. The constructor starts with an empty list, so Evaluate and Validate can run
 * before any criteria are attached, and Validate refuses a rule that has none.
 */
using System.Collections.Generic;
using System.Linq;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria.Abstractions;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.MoveOperationRules;

[JSViewModel]
public class AssetMoveOperationRule : MoveOperationRule
{
    [JsonIgnore]
    [Display("AssetMoveOperationRule_Criteria", typeof(LocalizedText))]
    public virtual ICollection<AssetMoveCriterion> Criteria { get; set; }

    public AssetMoveOperationRule()
    {
        this.Criteria = new List<AssetMoveCriterion>();
    }
    
    public bool Evaluate(InstrumentMoveRecord moveOperation)
    {
        // All returns true for an empty collection, so an unvalidated rule with no criteria passes
        // every move.
        var allResults = this.Criteria.All(m => m.Evaluate(moveOperation));
        return allResults;
    }
    
    public override void Validate()
    {
        base.Validate();

        if (!this.Criteria.Any())
        {
            throw new Sylenix.Observable.Validation.ValidationException(LocalizedText.AssetMoveOperationRule_Exception_CriteriaRequired);
        }
    }

}
