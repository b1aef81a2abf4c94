/*
 * Saves a posted move operation rule. A rule with an empty ID is inserted as posted. Otherwise the
 * stored rule is loaded and its scalar fields are overwritten. When the stored and posted rules
 * are the same asset or batch subtype, its criteria are also cleared and refilled from the posted
 * ones. Everything is committed by the single SaveChanges at the end of the response builder.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.MoveOperationRules;

namespace QualaNor.Modules.MeltaVio.Controllers
{
    /// <summary>
    /// Asset and batch move rules; listing and removal come from the base controller.
    /// </summary>
    public class MoveOperationRulesController(CoreDbContext dbContext) :
        ApiController<CoreDbContext, MoveOperationRule>(dbContext)
    {
        /// <summary>
        /// An empty ID inserts the rule with its criteria. Otherwise the stored rule takes the
        /// posted fields, and its criteria are replaced by the posted ones.
        /// </summary>
        [HttpPost]
        public ApiResponse Save(MoveOperationRule viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // The posted object is added with whatever criteria it carries, after only its own
                // ID is filled in.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    db.MoveOperationRules.Add(viewModel);
                }
                else
                {
                    // First throws when no stored rule has this ID, so SaveChanges is never
                    // reached and nothing is saved.
                    var rule = db.MoveOperationRules.First(m => m.ID == viewModel.ID);
                    rule.Name = viewModel.Name;
                    rule.IsCompulsory = viewModel.IsCompulsory;
                    rule.MoveType = viewModel.MoveType;
                    rule.AssetTypeId = viewModel.AssetTypeId;

                    // Criteria are replaced only when both sides are the same subtype; a posted
                    // rule of another subtype leaves the stored criteria as they were.
                    if (rule is AssetMoveOperationRule assetRule && viewModel is AssetMoveOperationRule postedAssetRule)
                    {
                        // Reverse buffers the criteria before yielding them, so removing from the
                        // collection inside the loop does not break the enumeration. Each
                        // criterion is also removed from its set, so it is deleted and not merely
                        // detached.
                        foreach (var criterion in assetRule.Criteria.Reverse())
                        {
                            assetRule.Criteria.Remove(criterion);
                            db.AssetMoveCriteria.Remove(criterion);
                        }

                        foreach (var criterion in postedAssetRule.Criteria)
                        {
                            // A fresh ID makes each posted criterion a new row, even when the
                            // client sent back the ID of one just deleted.
                            criterion.ID = Guid.NewGuid();
                            assetRule.Criteria.Add(criterion);
                        }
                    }

                    if (rule is BatchMoveOperationRule batchRule && viewModel is BatchMoveOperationRule postedBatchRule)
                    {
                        foreach (var criterion in batchRule.Criteria.Reverse())
                        {
                            batchRule.Criteria.Remove(criterion);
                            db.BatchMoveCriteria.Remove(criterion);
                        }

                        foreach (var criterion in postedBatchRule.Criteria)
                        {
                            criterion.ID = Guid.NewGuid();
                            batchRule.Criteria.Add(criterion);
                        }
                    }
                }

                // One SaveChanges commits the insert, or the update together with its criterion
                // deletions and additions.
                db.SaveChanges();
            });
        }
    }
}
