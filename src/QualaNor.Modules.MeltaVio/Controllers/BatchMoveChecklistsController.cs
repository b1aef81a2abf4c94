/*
 * Exposes two POST endpoints over `BatchMoveChecklist` records, each wrapped in
 * `ApiResponseBuilder.Create`. `GetAllMovePrompts` returns one checklist's prompts through the
 * getter's query-and-subscribe call. `Save` inserts a checklist when its ID is empty. Otherwise it
 * loads the stored checklist, copies its scalar fields and reconciles its prompt collection
 * against the incoming one by ID, deleting, updating and adding prompts. Everything is then
 * committed in one `SaveChanges` call.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.MovePrompts;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Mvc;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Sylenix.Observable.Models;
using Microsoft.Extensions.Logging;

namespace QualaNor.Modules.MeltaVio.Controllers
{
    public class BatchMoveChecklistsController(CoreDbContext dbContext) :
        ApiController<CoreDbContext, BatchMoveChecklist>(dbContext)
    {
        private static ILogger log => LogHelper.GetLogger<BatchMoveRecordsController>();

        [HttpPost]
        public ApiResponse GetAllMovePrompts(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Selects `MovePrompts` rows whose `BatchMoveChecklistId` equals the getter's
                // `EntityId`, so the caller gets only the prompts of the checklist it names.
                return getter.GetResponseAndSubscribe(db,
                    m => m.MovePrompts,
                    m => m.BatchMoveChecklistId == getter.EntityId
                );
            });
        }

        [HttpPost]
        public ApiResponse Save(BatchMoveChecklist viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // An empty ID marks a new checklist; a fresh Guid is assigned before it is added,
                // so it is tracked under a real key.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();

                    db.BatchMoveChecklists.Add(viewModel);
                }
                else
                {
                    // `First` throws if no stored checklist has this ID, so an update of a
                    // nonexistent record does not reach `SaveChanges`.
                    BatchMoveChecklist checklist = db.BatchMoveChecklists.First(m => m.ID == viewModel.ID);
                    checklist.Name = viewModel.Name;
                    checklist.IsActive = viewModel.IsActive;
                    checklist.AssetTypeId = viewModel.AssetTypeId;
                    checklist.MoveType = viewModel.MoveType;

                    // Pairs stored and incoming prompts by ID; for stored {A,B} and incoming {B,C}
                    // this gives (A,null), (B,B), (null,C). `ToArray` takes a snapshot, because
                    // the loops below change `checklist.AllPrompts` and would otherwise alter the
                    // sequence being enumerated.
                    var matches = checklist.AllPrompts.FullOuterJoin(viewModel.AllPrompts,
                        m => m.ID,
                        m => m.ID,
                        (m, n) => new { OldItem = m, NewItem = n })
                        .ToArray();

                    // Prompts missing from the incoming list are deleted from the database and
                    // detached from the checklist.
                    foreach (
                        var pair in matches
                            .Where(m => m.NewItem == null))
                    {
                        db.MovePrompts.Remove(pair.OldItem);
                        checklist.AllPrompts.Remove(pair.OldItem);
                    }

                    foreach (
                        var pair in matches
                            .Where(m => m.OldItem != null && m.NewItem != null))
                    {
                        pair.OldItem.Description = pair.NewItem.Description;
                        pair.OldItem.Name = pair.NewItem.Name;
                        pair.OldItem.IsPerInstrument = pair.NewItem.IsPerInstrument;
                        pair.OldItem.IsRequired = pair.NewItem.IsRequired;

                        // Options are copied only when both sides are option prompts; a change of
                        // prompt type is not carried over.
                        if (pair.OldItem is OptionMovePrompt oldOptionSensor &&
                            pair.NewItem is OptionMovePrompt newOptionSensor)
                        {
                            oldOptionSensor.Options = newOptionSensor.Options;
                        }
                    }

                    // Incoming prompts with no stored match are attached to the checklist and
                    // saved as new rows.
                    foreach (
                        var pair in matches
                            .Where(m => m.OldItem == null))
                    {
                        checklist.AllPrompts.Add(pair.NewItem);
                    }
                }

                db.SaveChanges();
            });
        }
    }
}
