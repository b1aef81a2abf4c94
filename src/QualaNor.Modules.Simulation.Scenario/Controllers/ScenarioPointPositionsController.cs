/*
 * Saves edits to a scenario point position and its per-group measurement values, and returns those
 * values to clients as a filtered observable response. Both actions run inside
 * ApiResponseBuilder.Create against the shared CoreDbContext.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.Simulation.Scenario.Controllers
{
    [Authorize]
    public class ScenarioPointPositionsController : ApiController<CoreDbContext, ScenarioPointPosition>
    {
        public ScenarioPointPositionsController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        [HttpPost]
        public ApiResponse Save(ScenarioPointPosition scenarioPointPosition)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Only the Position of a stored row is overwritten; when no row matches the ID,
                // nothing is added and the value loop below still runs.
                var existing = db.ScenarioPointPositions.SingleOrDefault(x => x.ID == scenarioPointPosition.ID);

                if (existing != null)
                {
                    existing.Position = scenarioPointPosition.Position;
                }

                foreach (var value in scenarioPointPosition.Values)
                {
                    // Single needs exactly one stored value row for each submitted ID, so an
                    // unknown or duplicated ID throws before SaveChanges; only Value is copied
                    // across.
                    var by = db.ScenarioPointPositionMeasurmentGroupValues.Single(x => x.ID == value.ID);

                    by.Value = value.Value;
                }

                db.SaveChanges();
            });
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<ScenarioPointPositionMeasurmentGroupValue>> GetScenarioPointPositionMeasurmentGroupValues(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // The DbSet property is found by its name, which must match the CoreDbContext
                // property exactly, or GetProperty returns null.
                var expression = typeof(CoreDbContext).GetProperty("ScenarioPointPositionMeasurmentGroupValues");
                // Limits the response to values whose ScenarioPointPositionId equals
                // getter.EntityId.
                var result = getter.GetResponseAndSubscribe<CoreDbContext, ScenarioPointPositionMeasurmentGroupValue>(db, expression, m => m.ScenarioPointPositionId == getter.EntityId);

                return result;
            });
        }
    }
}
