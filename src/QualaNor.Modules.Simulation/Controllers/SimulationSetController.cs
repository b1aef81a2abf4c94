/*
 * Serves the authenticated API for simulation sets: paged and observable reads, create and update,
 * duplication, deletion together with sensor and measurement configurations, and starting or
 * stopping runs. Each action wraps its work in ApiResponseBuilder.Create and uses the inherited db
 * context. Save and DuplicateSimulationSet both go through SaveItem, which enforces name
 * uniqueness and chooses insert or update by whether the ID is empty. Whether a set has runs
 * decides if ToggleSimulation starts or stops it through the injected SimulationRunner, and it
 * also blocks deletion.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models.Filters;
using QualaNor.Observable.Models;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Modules.Simulation.Resources;

// ReSharper disable once CheckNamespace
namespace QualaNor.Modules.Simulation.Controllers
{

    [Authorize]
    public class SimulationSetController : ApiController<CoreDbContext, SimulationSet>
    {
        private SimulationRunner simulationRunner;

        public SimulationSetController(CoreDbContext dbContext, SimulationRunner simulationRunner) : base(dbContext)
        {
            this.simulationRunner = simulationRunner;
        }

        [HttpPost]
        public ApiResponse DeleteSimulationSet(SimulationSet viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Single throws when no set has the posted ID; runs are included so the check
                // below can see them.
                var simulationSet = db.SimulationSets.Include(x => x.SimulationRuns).Single(x => x.ID == viewModel.ID);
                // A set with any simulation run cannot be deleted; the localized error is thrown
                // before anything is removed.
                if (simulationSet.SimulationRuns.Any())
                {
                    throw new Exception(LocalizedText.DeleteRunningSimulation_Error);
                }
                // Children go before parents. Each sensor configuration's measurement
                // configurations are removed and saved before the configuration itself, and all
                // configurations are removed before the set, all inside one transaction.
                db.ExecuteTransaction(() =>
                {
                    var sensorConfigurations =
                        db.SimulationSensorConfigurations.Where(x => x.SimulationSetId == simulationSet.ID).ToList();
                    foreach (var sensorConfig in sensorConfigurations)
                    {
                        var measurementConfigurations =
                            db.SimulationMeasurementConfigs.Where(x =>
                                x.SimulationSensorConfigurationId == sensorConfig.ID).ToList();
                        db.SimulationMeasurementConfigs.RemoveRange(measurementConfigurations);
                        db.SaveChanges();
                        db.SimulationSensorConfigurations.Remove(sensorConfig);
                        db.SaveChanges();
                    }

                    db.SimulationSets.Remove(simulationSet);
                    db.SaveChanges();
                });
            });
        }
        [HttpPost]
        public async Task<ApiResponse<PagingResponse<SimulationSetIndexRowViewModel>>> GetFilteredSimulationSets(PagingRequest<SimulationSet, SimulationSetIndexFilter> request, CancellationToken cancellationToken)
        {
            // Applies the request to the sets through Page and projects each set into a row with
            // its runs. It subscribes to both SimulationSet and SimulationRun before executing
            // with the caller's cancellation token.
            return await ApiResponseBuilder.Create(async () =>
                await this.BuildDbQuery(dbContext => dbContext.SimulationSets.Page(request).Select(m =>
                    new SimulationSetIndexRowViewModel()
                    {
                        SimulationSet = m,
                        SimulationRuns = m.SimulationRuns,
                    })).Subscribe<SimulationSet>().
                Subscribe<SimulationRun>().
                Execute(cancellationToken).ConfigureAwait(false));
        }

        [HttpPost]
        public ApiResponse Save(SimulationSet viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                SaveItem(viewModel);
                // For a new set, SaveItem has replaced the empty ID with a fresh Guid, so the
                // caller gets the ID the row was stored under.
                return viewModel.ID;
            });
        }

        [HttpPost]
        public ApiResponse ToggleSimulation(SimulationSet viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                SimulationSet model = db.SimulationSets.Include(x => x.SimulationRuns).Single(x => x.ID == viewModel.ID);
                // Existing runs make this call a stop, and no runs make it a start. Stopping needs
                // only the ID, while starting receives the loaded entity with its runs.
                if (model.SimulationRuns.Count != 0)
                {
                    simulationRunner.StopSimulation(viewModel.ID);
                }
                else
                {
                    // The type test is on the posted argument: a posted ScenarioSimulationSet
                    // skips the check, and any other set must already have at least one sensor
                    // configuration or the start is refused.
                    if (viewModel is not ScenarioSimulationSet)
                    {
                        if(!db.SimulationSensorConfigurations.Any(x => x.SimulationSetId == viewModel.ID))
                            throw new InvalidOperationException(LocalizedText.StartSimulationSet_Exception_NoSensorConfigurations);
                    }
                    simulationRunner.StartSimulation(model);
                }
            });
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<SimulationSensorConfiguration>> GetSensorConfigurations(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Finds the DbSet property by name for the observable getter; the string must
                // match a CoreDbContext property, since GetProperty returns null otherwise.
                var simulationSensorConfigurations = typeof(CoreDbContext).GetProperty("SimulationSensorConfigurations");

                // Only configurations whose SimulationSetId equals the getter's EntityId are
                // returned, so EntityId carries the simulation set's ID; GetSimulationRuns follows
                // the same pattern for runs.
                var observableResponse =
                    getter.GetResponseAndSubscribe<CoreDbContext, SimulationSensorConfiguration>(db, simulationSensorConfigurations,
                        m => m.SimulationSetId == getter.EntityId);
                return observableResponse;
            });
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<SimulationRun>> GetSimulationRuns(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var dbSetProperty = typeof(CoreDbContext).GetProperty("SimulationRuns");

                var observableResponse =
                    getter.GetResponseAndSubscribe<CoreDbContext, SimulationRun>(db, dbSetProperty,
                        m => m.SimulationSetId == getter.EntityId);
                return observableResponse;
            });
        }
        [HttpPost]
        public ApiResponse DeleteSensorConfiguration(SimulationSensorConfiguration configuration)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var sensorConfiguration = db.SimulationSensorConfigurations.Single(x => x.ID == configuration.ID);
                var measurementConfigurations =
                    db.SimulationMeasurementConfigs.Where(x => x.SimulationSensorConfigurationId == configuration.ID);
                // The measurement configurations and the configuration are removed together and
                // committed by a single SaveChanges call.
                db.SimulationMeasurementConfigs.RemoveRange(measurementConfigurations);
                db.SimulationSensorConfigurations.Remove(sensorConfiguration);
                db.SaveChanges();
            });
        }

        [HttpPost]
        public ApiResponse DuplicateSimulationSet(SimulationSet simulationSet)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Sensor configurations and their measurement models are loaded so that Copy has
                // them in memory.
                var originalSimulationSet = db.SimulationSets.
                    Include(x => x.SensorConfigurations).
                    ThenInclude(x => x.MeasurementModels).
                    Single(x => x.ID == simulationSet.ID);
                var copiedSimulationSet = originalSimulationSet.Copy(simulationSet.Name);
                // An empty ID sends SaveItem down the create path, so the copy gets a new Guid and
                // its posted name is checked for uniqueness instead of the original being updated.
                copiedSimulationSet.ID = Guid.Empty;
                SaveItem(copiedSimulationSet);
            });
        }


        private void SaveItem(SimulationSet viewModel)
        {
            // A name clashes with another set (different ID) whose customer is the same or null
            // and whose facility is the same or null. For example, an existing set with no
            // customer and no facility blocks its name for every set, while sets under different
            // customers may share a name.
            var isDuplicateName = db.SimulationSets
                .Where(x => x.Name == viewModel.Name && x.ID != viewModel.ID &&
                            (x.CustomerId == viewModel.CustomerId || x.CustomerId == null) &&
                            (x.FacilityId == viewModel.FacilityId || x.FacilityId == null)).Any();
            if (isDuplicateName)
            {
                throw new Exception(LocalizedText.SimulationSet_Exception_NameMustBeUnique);
            }

            // Guid.Empty marks a new set: it gets a fresh ID and is added as posted.
            var isCreate = viewModel.ID == Guid.Empty;
            if (isCreate)
            {
                viewModel.ID = Guid.NewGuid();
                db.SimulationSets.Add(viewModel);
            }
            else
            {
                // An update copies only name, duration, customer and facility onto the stored set,
                // and other posted fields are ignored; First throws if the ID no longer exists.
                var simulationSet = db.SimulationSets.First(m => m.ID == viewModel.ID);
                simulationSet.Name = viewModel.Name;
                simulationSet.Duration = viewModel.Duration;
                simulationSet.CustomerId = viewModel.CustomerId;
                simulationSet.FacilityId = viewModel.FacilityId;
            }

            db.SaveChanges();
        }
    }
}
