/*
 * Serves the timeline points of a scenario simulation set through authorized POST actions. Saving
 * an unknown point adds it. For every scenario point of the same set, it also creates a position
 * on the new timeline point, copying the position and measurement group values from a neighbouring
 * timeline point. Saving a known point only moves its timestamp. Reading positions goes through
 * the observable getter, and deletion is left to the DeleteTimelinePoint extension on the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Simulation.Scenario.Extensions;

namespace QualaNor.Modules.Simulation.Scenario.Controllers;

[Authorize]
public class ScenarioTimelinePointsController(CoreDbContext dbContext) : ApiController<CoreDbContext, ScenarioTimelinePoint>(dbContext)
{
    [HttpPost]
    public ApiResponse Save(ScenarioTimelinePoint timelinePoint)
        => ApiResponseBuilder.Create(() =>
        {
            // Save decides between insert and update by ID alone.
            ScenarioTimelinePoint? timelinePointDb = db.ScenarioTimelinePoints.SingleOrDefault(x => x.ID == timelinePoint.ID);

            if (timelinePointDb is null)
            {
                // Here the new point is only tracked by the context; it reaches the database with
                // the final SaveChanges.
                db.ScenarioTimelinePoints.Add(timelinePoint);

                // This runs once per scenario point of the set, so a set without scenario points
                // gets the timeline point but no positions.
                foreach (ScenarioPoint scenarioPoint in db.ScenarioPoints.Where(x => x.ScenarioSimulationSetId == timelinePoint.ScenarioSimulationSetId))
                {
                    // The set's timeline points are loaded with their positions and sorted in
                    // memory by timestamp. Because this is a database query, it does not return
                    // the point just added and not yet saved.
                    List<ScenarioTimelinePoint> pointsForScenarioPoint = [.. db.ScenarioTimelinePoints.Where(x => x.ScenarioSimulationSetId == timelinePoint.ScenarioSimulationSetId)
                        .Include(x => x.ScenarioPointPositions)
                        .AsEnumerable()
                        .OrderBy(x => x.Timestamp)];

                    // The code takes the latest point strictly before the new timestamp, or else
                    // the earliest point strictly after it. With points at 10, 20 and 30, a new
                    // point at 25 copies from 20, and one at 5 copies from 10. A point with an
                    // equal timestamp is never chosen, and when no other points exist nothing is
                    // copied.
                    ScenarioTimelinePoint? previousPredecessor = pointsForScenarioPoint.LastOrDefault(x => x.Timestamp < timelinePoint.Timestamp);
                    ScenarioTimelinePoint? successor = previousPredecessor ?? pointsForScenarioPoint.FirstOrDefault(x => x.Timestamp > timelinePoint.Timestamp);

                    var scenarioPointPosition = new ScenarioPointPosition
                    {
                        ScenarioPointId = scenarioPoint.ID,
                        TimelinePointId = timelinePoint.ID
                    };

                    if (successor is not null)
                    {
                        // If the chosen neighbour has no position for this scenario point, the new
                        // position keeps its default Position.
                        ScenarioPointPosition? existingPosition = successor.ScenarioPointPositions.Where(x => x.ScenarioPointId == scenarioPoint.ID).SingleOrDefault();

                        if (existingPosition is not null)
                        {
                            scenarioPointPosition.Position = existingPosition.Position;
                        }
                    }

                    db.ScenarioPointPositions.Add(scenarioPointPosition);

                    //Add measurment groups to new timeline point
                    List<ScenarioMeasurementGroup> scenarioMeasurementGroupsForSet = [.. db.ScenarioSimulationSetMeasurementGroups.Where(x => x.ScenarioSimulationSetId == timelinePoint.ScenarioSimulationSetId).Select(x => x.ScenarioMeasurementGroup)];

                    //New measurment group values get inherited from the predecessor in the timeline
                    //Positions define the valid presence of a ScenarioPoint in the timeline
                    //Therefore, measurement groups values can be carried over from the predecessor
                    foreach (var measurementGroup in scenarioMeasurementGroupsForSet)
                    {
                        // Values are created only when a neighbour exists, so the first timeline
                        // point of a set gets positions with no measurement group values.
                        if (successor is not null)
                        {
                            // This differs from the position copy above: Single throws if the
                            // neighbour has no position for the scenario point. The next query
                            // also throws if that position has no value, or more than one, for the
                            // measurement group.
                            ScenarioPointPosition referenceScenarioPointPosition = successor.ScenarioPointPositions.Single(x => x.ScenarioPointId == scenarioPointPosition.ScenarioPointId);

                            ScenarioPointPositionMeasurmentGroupValue referenceValue = db.ScenarioPointPositionMeasurmentGroupValues.Where(x => x.ScenarioPointPositionId == referenceScenarioPointPosition.ID).Single(x => x.ScenarioMeasurementGroupId == measurementGroup.ID);

                            var scenarioPointPositionMeasurmentGroupValue = new ScenarioPointPositionMeasurmentGroupValue
                            {
                                ScenarioMeasurementGroupId = measurementGroup.ID,
                                ScenarioPointPositionId = scenarioPointPosition.ID,
                                Value = referenceValue.Value
                            };

                            db.ScenarioPointPositionMeasurmentGroupValues.Add(scenarioPointPositionMeasurmentGroupValue);
                        }
                    }
                }
            }
            else
            {
                // Only the timestamp changes here; existing positions and values stay as they are
                // and are not taken again from the new neighbours.
                timelinePointDb.Timestamp = timelinePoint.Timestamp;
            }

            // A single SaveChanges commits the timeline point, its positions and the copied values
            // together.
            db.SaveChanges();
        });

    [HttpPost]
    public ApiResponse<ObservableResponse<ScenarioPointPosition>> GetScenarioPointPositions(ApiObservableGetter getter)
        => ApiResponseBuilder.Create(() => getter.GetResponseAndSubscribe(db, x => x.ScenarioPointPositions, x => x.TimelinePointId == getter.EntityId));

    [HttpPost]
    public ApiResponse Delete(ScenarioTimelinePoint point)
        => ApiResponseBuilder.Create(() =>
        {
            // The DeleteTimelinePoint extension does the removal, and its changes are written by
            // the SaveChanges that follows.
            db.DeleteTimelinePoint(point);
            db.SaveChanges();
        });
}
