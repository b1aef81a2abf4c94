/*
 * Links measurement groups to a simulation set and keeps the per-position value rows in step with
 * that link. Save either inserts a link and seeds a zero value for every position on the set's
 * timeline, or, when an existing link switches group, deletes the old group's values for those
 * positions and seeds zeros for the new group. PositionsOfSet supplies the positions and
 * AddZeroValues creates the rows. Each action commits all of its changes with a single SaveChanges
 * call.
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
    public class ScenarioSimulationSetMeasurementGroupsController : ApiController<CoreDbContext, ScenarioSimulationSetMeasurementGroup>
    {
        public ScenarioSimulationSetMeasurementGroupsController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        [HttpPost]
        public ApiResponse Save(ScenarioSimulationSetMeasurementGroup scenarioSimulationSetMeasurementGroup)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Links are matched by ID only, so an ID with no stored row takes the insert
                // branch.
                var group = db.ScenarioSimulationSetMeasurementGroups.SingleOrDefault(x => x.ID == scenarioSimulationSetMeasurementGroup.ID);

                // A new link seeds values; changing the group of an existing link replaces its
                // values with seeded values for the new group.
                if (group == null)
                {
                    db.ScenarioSimulationSetMeasurementGroups.Add(scenarioSimulationSetMeasurementGroup);

                    // Positions are queried before SaveChanges, so only positions already stored
                    // get a value. A set with 4 timeline points holding 2 positions each gets 8
                    // zero rows.
                    AddZeroValues(PositionsOfSet(scenarioSimulationSetMeasurementGroup.ScenarioSimulationSetId),
                        scenarioSimulationSetMeasurementGroup.ScenarioMeasurementGroupId);
                }
                else
                {
                    // The old group's value rows are replaced by zero values for the new group.
                    var oldGroupId = group.ScenarioMeasurementGroupId;
                    group.ScenarioMeasurementGroupId = scenarioSimulationSetMeasurementGroup.ScenarioMeasurementGroupId;

                    // If the same group is submitted again, its values are left untouched and only
                    // the group ID assignment is staged.
                    if (oldGroupId != group.ScenarioMeasurementGroupId)
                    {
                        var setPositions = PositionsOfSet(group.ScenarioSimulationSetId);

                        // setPositions is still an IQueryable, so the Any filter becomes part of
                        // this database query.
                        var oldValues = db.ScenarioPointPositionMeasurmentGroupValues
                            .Where(v => v.ScenarioMeasurementGroupId == oldGroupId && setPositions.Any(p => p.ID == v.ScenarioPointPositionId))
                            .ToList();

                        db.ScenarioPointPositionMeasurmentGroupValues.RemoveRange(oldValues);

                        // ToList runs the position query again. The removed rows and the new rows
                        // are both staged before the commit.
                        AddZeroValues(setPositions.ToList(), group.ScenarioMeasurementGroupId);
                    }
                }

                db.SaveChanges();
            });
        }

        /// <summary>
        /// The positions on the set's timeline.
        /// </summary>
        private IQueryable<ScenarioPointPosition> PositionsOfSet(Guid scenarioSimulationSetId) =>
            db.ScenarioTimelinePoints
                .Where(x => x.ScenarioSimulationSetId == scenarioSimulationSetId)
                .SelectMany(x => x.ScenarioPointPositions);

        /// <summary>
        /// Adds a zero value for the group at each position.
        /// </summary>
        private void AddZeroValues(IEnumerable<ScenarioPointPosition> positions, Guid scenarioMeasurementGroupId)
        {
            // An empty sequence adds nothing; an IQueryable argument is executed here, when it is
            // enumerated.
            foreach (var position in positions)
            {
                var value = new ScenarioPointPositionMeasurmentGroupValue()
                {
                    ScenarioMeasurementGroupId = scenarioMeasurementGroupId,
                    ScenarioPointPositionId = position.ID,
                    Value = 0
                };

                db.ScenarioPointPositionMeasurmentGroupValues.Add(value);
            }
        }

        [HttpPost]
        public ApiResponse Delete(ScenarioSimulationSetMeasurementGroup group)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // The extension stages the removal, and SaveChanges below commits it.
                db.DeleteScenarioSimulationSetMeasurementGroup(group);

                db.SaveChanges();
            });
        }

    }
}
