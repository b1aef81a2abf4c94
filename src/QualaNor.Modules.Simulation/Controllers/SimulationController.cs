/*
 * Exposes authorized POST actions over the injected CoreDbContext for simulations: finding a
 * sensor's configuration in a simulation set that has runs, telling whether a sensor takes part in
 * the scenario simulation set with runs, listing or subscribing to measurement configurations, and
 * saving sensor configurations. Each action passes its work as a delegate to
 * ApiResponseBuilder.Create, which builds the response from the delegate's result. A set counts as
 * active here only when it has at least one SimulationRun.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Core.Resources;
using QualaNor.Modules.Simulation.Resources;
using System;
using System.Linq;
using Sylenix.CS.Universal.Models;
using System.Reflection;
using Sylenix.Observable.Models;

namespace QualaNor.Modules.Simulation.Controllers
{

    [Authorize]
    public class SimulationController : Controller
    {
        /// <summary>
        /// One context per controller instance, shared by every action; SaveSensorConfiguration is
        /// the only action that writes through it.
        /// </summary>
        private readonly CoreDbContext db;

        public SimulationController(CoreDbContext CoreDbContext)
        {
            this.db = CoreDbContext;
        }

        [HttpPost]
        public ApiResponse<SimulationSensorConfiguration> GetSensorConfigurationForSensor(Guid id)
        {
            return ApiResponseBuilder.Create<SimulationSensorConfiguration>(() =>
            {
                // SingleOrDefault throws when more than one configuration for the sensor exists
                // across sets with runs, and yields null when there is none, which the next check
                // turns into the localized error.
                var result = db.SimulationSets.Where(s => s.SimulationRuns.Any())
                    .SelectMany(s => s.SensorConfigurations)
                    .SingleOrDefault(sc => sc.SensorId == id);

                if (result == null)
                {
                    throw new Exception(Resources.LocalizedText.SimulationSet_NoActiveSimulation_Error);
                }

                return result;
            });
        }

        [HttpPost]
        public ApiResponse<ActiveScenarioSimulationRoute> IsSensorInActiveScenario(Guid id)
        {
            return ApiResponseBuilder.Create<ActiveScenarioSimulationRoute>(() =>
            {
                // SingleOrDefault gives Guid.Empty when no scenario set has runs and throws when
                // two or more have runs.
                var activeScenarioSimulationSetId = db.SimulationSets.OfType<ScenarioSimulationSet>()
                    .Where(x => x.SimulationRuns.Any())
                    .Select(x => x.ID)
                    .SingleOrDefault();

                if (activeScenarioSimulationSetId == Guid.Empty)
                {
                    // A route with default property values tells the caller that no scenario
                    // simulation is active.
                    return new ActiveScenarioSimulationRoute();
                }

                // Single throws when the ID matches no sensor; only the ID and asset type are
                // read.
                var sensor = db.Sensors.Where(x => x.ID == id).Select(x => new { x.ID, x.AssetTypeId }).Single();

                // This query is not run here; it is composed as a subquery into the two lookups
                // below.
                var scenarioMeasurementGroupIds = db.ScenarioSimulationSetMeasurementGroups
                    .Where(x => x.ScenarioSimulationSetId == activeScenarioSimulationSetId)
                    .Select(x => x.ScenarioMeasurementGroupId);

                // Groups in Unlimited mode match any sensor whose asset type is listed among the
                // group's measurands.
                bool sensorTypeTrue = db.ScenarioMeasurementGroups.Where(x => scenarioMeasurementGroupIds.Contains(x.ID) && x.SensorMode == ScenarioMeasurementGroupSensorMode.Unlimited)
                        .Join(db.ScenarioMeasurementGroupMeasurands, scenarioMeasurementGroup => scenarioMeasurementGroup.ID, measurand => measurand.ScenarioMeasurementGroupId, (scenarioMeasurementGroup, measurand) => measurand.SensorTypeId)
                        .Any(x => x == sensor.AssetTypeId);

                // Groups in Limited mode match only sensors referenced explicitly by ID.
                bool sensorIdTrue = db.ScenarioMeasurementGroups.Where(x => scenarioMeasurementGroupIds.Contains(x.ID) && x.SensorMode == ScenarioMeasurementGroupSensorMode.Limited)
                        .Join(db.ScenarioMeasurementGroupSensorReferences, scenarioMeasurementGroup => scenarioMeasurementGroup.ID, sensorReference => sensorReference.ScenarioMeasurementGroupId, (scenarioMeasurementGroup, sensorReference) => sensorReference.SensorId)
                        .Any(x => x == sensor.ID);

                // Either match is enough, so a sensor whose type is a measurand of an Unlimited
                // group joins the scenario even when no Limited group references it.
                if (!sensorTypeTrue && !sensorIdTrue)
                {
                    return new ActiveScenarioSimulationRoute();
                }

                // ToString uses the default hyphenated Guid format, so the hash ends in a value
                // such as 0f8fad5b-d9cb-469f-a165-70867728950e.
                return new ActiveScenarioSimulationRoute() { 
                    ScenarioSimulationSetId = activeScenarioSimulationSetId,
                    TimelineEditorHash = "#/Simulation.Scenario/ScenarioSimulationSet/TimelineEditor/" + activeScenarioSimulationSetId.ToString()
                };
            });
        }

        [HttpPost]
        public ApiResponse<SimulationMeasurementConfig[]> GetModels(SimulationSensorConfiguration sensor)
        {
            return ApiResponseBuilder.Create<SimulationMeasurementConfig[]>(() =>
            {
                // Only the posted model's ID is used, and the configurations are read without
                // change tracking.
                var models = db.SimulationMeasurementConfigs.AsNoTracking().Where(x => x.SimulationSensorConfigurationId == sensor.ID).ToArray();

                return models;
            });
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<SimulationMeasurementConfig>> GetMeasurementConfigurations(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create<ObservableResponse<SimulationMeasurementConfig>>(() =>
            {
                // The DbSet is found by its property name so the observable getter can query and
                // subscribe to it.
                PropertyInfo prop = typeof(CoreDbContext).GetProperty("SimulationMeasurementConfigs");
                // The filter keeps only configurations belonging to the sensor configuration whose
                // ID the getter carries.
                var response = getter.GetResponseAndSubscribe<CoreDbContext, SimulationMeasurementConfig>(db,
                    prop,
                    m => m.SimulationSensorConfigurationId == getter.EntityId);

                return response;
            });
        }

        [HttpPost]
        public ApiResponse SaveSensorConfiguration(SimulationSensorConfiguration model)
        {
            return ApiResponseBuilder.Create<SimulationSensorConfiguration>(() =>
            {
                // An empty ID marks a new configuration; otherwise the stored one is edited.
                bool isAdd = model.ID == Guid.Empty;
                
                if (isAdd)
                {
                    // Ensure that ID is created
                    model.IDCreate();
                    
                    // New configurations always start with custom models switched on.
                    model.UseCustomModels = true;

                    SimulationMeasurementConfig[] models = db.SimulationMeasurementConfigs
                        .AsNoTracking()
                        .Where(x => db.SimulationSensorConfigurations.Any(c => c.ID == x.SimulationSensorConfigurationId && c.SensorId == model.SensorId) && x.SimulationSensorConfigurationId == null)
                        .ToArray();

                    foreach (var copyModel in models)
                    {
                        SimulationMeasurementConfig.CopyModel(copyModel, model);

                        db.SimulationMeasurementConfigs.Add(copyModel);
                    }

                    // The configuration and any copied models are all inserted by the single
                    // SaveChanges below.
                    db.SimulationSensorConfigurations.Add(model);
                }
                else
                {
                    // An edit copies the settings onto the stored configuration; its set and
                    // measurement models stay.
                    var stored = db.SimulationSensorConfigurations.Single(m => m.ID == model.ID);
                    // The posted values are copied onto the tracked entity, so SaveChanges issues
                    // an update rather than an insert.
                    stored.UpdateProperties(model);
                    // Returning the stored entity makes the response reflect what was saved,
                    // including values the posted model lacked.
                    model = stored;
                }

                // One call commits either the add with its copied models or the edit.
                db.SaveChanges();

                return model;
            });
        }
    }
}
