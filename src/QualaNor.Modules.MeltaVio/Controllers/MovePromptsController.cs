using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;
using QualaNor.Modules.MeltaVio.Models.Filters;

namespace QualaNor.Modules.MeltaVio.Controllers
{
    /// <summary>
    /// Move prompts are edited through their checklist; this controller lists them for a move.
    /// </summary>
    public class MovePromptsController(CoreDbContext dbContext) :
        ApiController<CoreDbContext, MovePrompt>(dbContext)
    {
        /// <summary>
        /// The prompts of the checklists that match the filter; a filter value left empty does not
        /// narrow the list.
        /// </summary>
        [HttpPost]
        public ApiResponse GetMovePrompts(MovePromptIndexFilter filter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var isActive = filter.IsActive;
                var assetTypeId = filter.AssetTypeId;
                var assetTypeIds = filter.AssetTypeIds;
                var isPerInstrument = filter.IsPerInstrument;
                var moveTypes = filter.MoveTypes;

                return filter.GetResponseAndSubscribe(db,
                    m => m.MovePrompts,
                    m => (isActive == null || m.BatchMoveChecklist.IsActive == isActive)
                        && (assetTypeId == null || m.BatchMoveChecklist.AssetTypeId == assetTypeId)
                        && (assetTypeIds == null || assetTypeIds.Contains(m.BatchMoveChecklist.AssetTypeId))
                        && (isPerInstrument == null || m.IsPerInstrument == isPerInstrument)
                        && (moveTypes == null || moveTypes.Contains(m.BatchMoveChecklist.MoveType)));
            });
        }
    }
}
