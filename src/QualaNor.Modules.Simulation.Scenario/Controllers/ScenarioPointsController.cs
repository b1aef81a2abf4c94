/*
 * Creates and renames scenario points, deletes them, and expands a point into one position for
 * each timeline point of its simulation set. Each new position gets a zero value for every
 * measurement group linked to that set. Each action stages its changes on the shared CoreDbContext
 * and commits them with a single SaveChanges call.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Simulation.Scenario.Extensions;


namespace QualaNor.Modules.Simulation.Scenario.Controllers
{
    [Authorize]
    public class ScenarioPointsController : ApiController<CoreDbContext, ScenarioPoint>
    {
        public ScenarioPointsController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        [HttpPost]
        public ApiResponse<ScenarioPoint> Save(ScenarioPoint point)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var existing = db.ScenarioPoints.SingleOrDefault(x => x.ID == point.ID);

                if (existing == null)
                {
                    db.ScenarioPoints.Add(point);
                }
                else
                {
                    // Only Name and HotZoneRadiusKm are copied onto a stored point; other incoming
                    // fields are ignored on update.
                    existing.Name = point.Name;
                    existing.HotZoneRadiusKm = point.HotZoneRadiusKm;
                }

                db.SaveChanges();

                // The incoming object is returned in both branches, so after an update the caller
                // gets back its own values rather than the stored row.
                return point;
            });
        }

        [HttpPost]
        public ApiResponse InitializePosition(ScenarioPoint scenarioPoint)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // This is a deferred query, so it runs again for each timeline point in the loop
                // below rather than once.
                var groups = db.ScenarioSimulationSetMeasurementGroups
                    .Where(x => x.ScenarioSimulationSetId == scenarioPoint.ScenarioSimulationSetId)
                    .Select(x => x.ScenarioMeasurementGroup);

                var timelinePoints = db.ScenarioTimelinePoints.Where(x => x.ScenarioSimulationSetId == scenarioPoint.ScenarioSimulationSetId);

                foreach (var timelinePoint in timelinePoints)
                {
                    // Each position gets a fresh Guid so its value rows can reference it before
                    // either is added. For example, 3 timeline points and 2 linked groups yield 3
                    // positions and 6 zero values.
                    var position = new ScenarioPointPosition()
                    {
                        ID = Guid.NewGuid(),
                        TimelinePointId = timelinePoint.ID,
                        ScenarioPointId = scenarioPoint.ID,
                        Position = scenarioPoint.Location,
                    };

                    foreach (var group in groups)
                    {
                        var value = new ScenarioPointPositionMeasurmentGroupValue()
                        {
                            ScenarioPointPositionId = position.ID,
                            ScenarioMeasurementGroupId = group.ID,
                            Value = 0
                        };

                        db.ScenarioPointPositionMeasurmentGroupValues.Add(value);
                    }

                    db.ScenarioPointPositions.Add(position);
                }

                // All positions and values created above are committed together here.
                db.SaveChanges();
            });
        }

        [HttpPost]
        public ApiResponse Delete(ScenarioPoint viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // The extension stages the removal, and nothing reaches the database until
                // SaveChanges below.
                db.DeleteScenarioPoint(viewModel);

                db.SaveChanges();
            });
        }
    }
}
