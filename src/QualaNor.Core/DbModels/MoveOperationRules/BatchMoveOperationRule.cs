/*
 * Bundles batch move criteria into a rule that passes a batch only when every criterion does.
 * Validate adds two rules on top of the base checks: there must be at least one criterion, and
 * there must be no AssetTypeId.
 */
using System.Collections.Generic;
using System.Linq;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.MoveOperationRules;

[JSViewModel]
public class BatchMoveOperationRule : MoveOperationRule
{
    [JsonIgnore]
    public virtual ICollection<BatchMoveCriterion> Criteria { get; set; }

    public BatchMoveOperationRule()
    {
        this.Criteria = new List<BatchMoveCriterion>();
    }

    public bool Evaluate(BatchMoveRecord moveOperation)
    {
        // With no criteria, All returns true, so an unvalidated empty rule passes any batch.
        var result = this.Criteria.All(m => m.Evaluate(moveOperation));
        return result;
    }
    
    public override void Validate()
    {
        base.Validate();

        if (!this.Criteria.Any())
        {
            throw new ValidationException(LocalizedText.BatchMoveOperationRule_Exception_BatchMoveOperationRulesNeedCriteria);
        }
        
        // AssetTypeId is inherited from MoveOperationRule; a batch rule must leave it null or
        // validation fails.
        if (this.AssetTypeId != null)
        {
            throw new ValidationException(LocalizedText.BatchMoveOperationRule_Exception_BatchMoveOperationRulesAssetTypeIdMustBeNull);
        }
    }
}
