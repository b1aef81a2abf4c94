/*
 * Handles posted deletes and saves of links between a scenario measurement group and a sensor
 * through the shared CoreDbContext. Each action runs inside ApiResponseBuilder.Create and commits
 * with a single SaveChanges.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels;
using System;
using System.Linq;
using QualaNor.Core.Database;
using Sylenix.SignalR.MvcServer.Controllers;

namespace QualaNor.Modules.Simulation.Scenario.Controllers
{
    [Authorize]
    public class ScenarioMeasurementGroupSensorReferencesController : ApiController<CoreDbContext, ScenarioMeasurementGroupSensorReference>
    {
        public ScenarioMeasurementGroupSensorReferencesController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        [HttpPost]
        public ApiResponse Delete(ScenarioMeasurementGroupSensorReference viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Single throws when no row or more than one row has this ID, so an unknown ID
                // fails before anything is removed. AsNoTracking keeps this copy out of the change
                // tracker, so it cannot clash with the posted instance of the same key.
                var dbEntity = db.ScenarioMeasurementGroupSensorReferences.AsNoTracking().Single(x => x.ID == viewModel.ID);

                db.ScenarioMeasurementGroupSensorReferences.Remove(viewModel);
                db.SaveChanges();
            });
        }

        [HttpPost]
        public ApiResponse Save(ScenarioMeasurementGroupSensorReference viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // An empty Guid marks an insert, and the server assigns the key. Any other ID must
                // already exist, because First throws when no row matches.
                bool isNew = viewModel.ID == Guid.Empty;

                if (isNew)
                {
                    viewModel.ID = Guid.NewGuid();

                    db.ScenarioMeasurementGroupSensorReferences.Add(viewModel);
                }
                else
                {
                    var dbEntity = db.ScenarioMeasurementGroupSensorReferences.First(m => m.ID == viewModel.ID);

                    // Only the two foreign keys are copied onto the tracked row. Other posted
                    // fields are not saved.
                    dbEntity.SensorId = viewModel.SensorId;
                    dbEntity.ScenarioMeasurementGroupId = viewModel.ScenarioMeasurementGroupId;
                }

                db.SaveChanges();
            });
        }
    }
}
