/*
 * Serves authorized POST endpoints for scenario simulation sets: creating or updating a set,
 * deleting it together with its timeline points, scenario points and measurement groups, returning
 * those child collections filtered by set with a subscription, and pausing or resuming the set's
 * simulation run. Each action runs its body through ApiResponseBuilder.Create and works on the db
 * context passed to the base controller.
 */
using Sylenix.Mvc.Builders;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Simulation.Resources;
using QualaNor.Modules.Simulation.Scenario.Extensions;
using System;
using System.Linq;
using System.Reflection;

namespace QualaNor.Modules.Simulation.Scenario.Controllers
{
    [Authorize]
    public class ScenarioSimulationSetsController : ApiController<CoreDbContext, ScenarioSimulationSet>
    {
        public ScenarioSimulationSetsController(CoreDbContext dbContext) : base(dbContext) { }

        [HttpPost]
        public ApiResponse Delete(ScenarioSimulationSet viewModel) => ApiResponseBuilder.Create(() => db.ExecuteTransaction(() =>
        {
            // Include loads the runs so the check below sees them; Single throws if no set has
            // this ID.
            var simulationSet = db.SimulationSets.Include(x => x.SimulationRuns).Single(x => x.ID == viewModel.ID);
            // A set that has any simulation run cannot be deleted.
            if (simulationSet.SimulationRuns.Any()) throw new Exception(LocalizedText.DeleteRunningSimulation_Error);

            // Child rows are removed through their own helpers before the set itself, all inside
            // db.ExecuteTransaction.
            foreach (var timelinePoint in db.ScenarioTimelinePoints.Where(x => x.ScenarioSimulationSetId == viewModel.ID))
            {
                db.DeleteTimelinePoint(timelinePoint);
            }

            foreach (var scenarioPoint in db.ScenarioPoints.Where(x => x.ScenarioSimulationSetId == viewModel.ID))
            {
                db.DeleteScenarioPoint(scenarioPoint);
            }

            foreach (var measurementGroup in db.ScenarioSimulationSetMeasurementGroups.Where(x => x.ScenarioSimulationSetId == viewModel.ID))
            {
                db.DeleteScenarioSimulationSetMeasurementGroup(measurementGroup);
            }

            db.SimulationSets.Remove(simulationSet);
            db.SaveChanges();
        }));

        [HttpPost]
        public ApiResponse Save(ScenarioSimulationSet viewModel) => ApiResponseBuilder.Create(() =>
        {
            // An empty ID marks a set that has not been stored yet.
            if (viewModel.ID == Guid.Empty)
            {
                viewModel.ID = Guid.NewGuid();
                db.SimulationSets.Add(viewModel);

                // A new set starts with two timeline points at its ends; for a Duration of 10
                // minutes they sit at 0:00 and 10:00. They are added to the set's collection and
                // are not given a set ID here.
                viewModel.TimelinePoints.AddRange([
                    new ScenarioTimelinePoint { Timestamp = TimeSpan.Zero },
                    new ScenarioTimelinePoint { Timestamp = viewModel.Duration }]);
            }

            else
            {
                var simulationSet = db.SimulationSets.First(m => m.ID == viewModel.ID);

                // Shortening the duration drops the timeline points past the new end. Going from
                // 30 to 20 minutes deletes a point at 25 minutes, while a point at exactly 20
                // minutes stays. ToList loads the set's points before the Timestamp filter and the
                // deletes.
                if (simulationSet.Duration > viewModel.Duration)
                    foreach (var timelinePoint in db.ScenarioTimelinePoints.Where(x => x.ScenarioSimulationSetId == simulationSet.ID).ToList().Where(x => x.Timestamp > viewModel.Duration))
                        db.DeleteTimelinePoint(timelinePoint);

                // Only these four fields are copied from the incoming model; its other values are
                // ignored.
                simulationSet.Name = viewModel.Name;
                simulationSet.Duration = viewModel.Duration;
                simulationSet.CustomerId = viewModel.CustomerId;
                simulationSet.FacilityId = viewModel.FacilityId;
            }

            db.SaveChanges();

            // For a new set this is the ID generated above.
            return viewModel.ID;
        });

        /// <summary>
        /// getter.EntityId is the simulation set ID that limits the rows returned.
        /// </summary>
        [HttpPost]
        public ApiResponse<ObservableResponse<ScenarioPoint>> GetScenarioPoints(ApiObservableGetter getter)
            => ApiResponseBuilder.Create(() => getter.GetResponseAndSubscribe<CoreDbContext, ScenarioPoint>(db, typeof(CoreDbContext).GetProperty(nameof(CoreDbContext.ScenarioPoints)), x => x.ScenarioSimulationSetId == getter.EntityId));

        [HttpPost]
        public ApiResponse<ObservableResponse<ScenarioSimulationSetMeasurementGroup>> GetScenarioSimulationSetMeasurementGroups(ApiObservableGetter getter)
            => ApiResponseBuilder.Create(() => getter.GetResponseAndSubscribe<CoreDbContext, ScenarioSimulationSetMeasurementGroup>(db, typeof(CoreDbContext).GetProperty(nameof(CoreDbContext.ScenarioSimulationSetMeasurementGroups)), x => x.ScenarioSimulationSetId == getter.EntityId));

        [HttpPost]
        public ApiResponse<ObservableResponse<ScenarioTimelinePoint>> GetTimelinePoints(ApiObservableGetter getter)
            => ApiResponseBuilder.Create(() => getter.GetResponseAndSubscribe<CoreDbContext, ScenarioTimelinePoint>(db, typeof(CoreDbContext).GetProperty(nameof(CoreDbContext.ScenarioTimelinePoints)), x => x.ScenarioSimulationSetId == getter.EntityId));

        [HttpPost]
        public ApiResponse TogglePause(ScenarioSimulationSet viewModel)
            => ApiResponseBuilder.Create(() =>
            {
                // Single requires exactly one run for this set and throws otherwise.
                var simulationRun = db.SimulationRuns.Single(x => x.SimulationSetId == viewModel.ID);

                // A null PauseStartTime means the run is active, so the call pauses it by
                // recording the current UTC time.
                if (simulationRun.PauseStartTime == null)
                    simulationRun.PauseStartTime = DateTimeOffset.UtcNow;
                else
                {
                    // On resume, GetTimeSpentPaused is stored in TimeSpentPaused before the pause
                    // start is cleared.
                    simulationRun.TimeSpentPaused = simulationRun.GetTimeSpentPaused();
                    simulationRun.PauseStartTime = null;
                }

                db.SaveChanges();
            });
    }
}
