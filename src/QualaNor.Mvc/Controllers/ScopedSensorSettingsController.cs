/*
 * Manages scoped sensor settings groups: it lists a group's sensors, pages through groups and
 * saves one group. Save either adds a new group or updates a stored one in place. On update it
 * checks the linked sensors against the group's scope, copies only changed setting values and
 * flags the sensors as out of sync. A single SaveChanges at the end writes everything.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.Observable.Validation;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models.Filters;
using QualaNor.Mvc.Resources;
using QualaNor.SensorTypes;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Mvc.Controllers
{
    public class ScopedSensorSettingsController : ApiController<ScopedSensorSettings>
    {
        private readonly SensorsController sensorsController;

        public ScopedSensorSettingsController(CoreDbContext dbContext, SensorsController sensorsController) : base(dbContext)
        {
            this.sensorsController = sensorsController;
        }

        /// <summary>
        /// Delegates to SensorsController.GetManyWhere, returning only sensors whose
        /// ScopedSensorSettingsId equals getter.EntityId.
        /// </summary>
        [HttpPost]
        public ApiResponse<ObservableResponse<Sensor>> GetSensors(ApiObservableGetter getter)
            => sensorsController.GetManyWhere(getter, m => m.ScopedSensorSettingsId == getter.EntityId);

        [HttpPost]
        public Task<ApiResponse<PagingResponse<ScopedSensorSettings>>> GetFilteredScopedSensorSettings(PagingRequest<ScopedSensorSettings, ScopedSensorSettingsIndexFilter> request, CancellationToken cancellationToken) =>
            ApiResponseBuilder.Create<PagingResponse<ScopedSensorSettings>>(async () =>
                await this.BuildDbQuery(dbContext => dbContext.ScopedSensorSettings.Page(request))
                    .Subscribe<ScopedSensorSettings>()
                    .Execute(cancellationToken)
                    .ConfigureAwait(false)
            );

        [HttpPost]
        public ApiResponse Save(ScopedSensorSettings viewModel) =>
            ApiResponseBuilder.Create(() =>
            {
                // Create
                if (viewModel.ID.Equals(Guid.Empty))
                {
                    // An empty ID marks a new group: it gets a fresh ID and is added as submitted,
                    // with no scope check and no sync flags touched.
                    viewModel.ID = Guid.NewGuid();
                    db.ScopedSensorSettings.Add(viewModel);
                }
                else // Update
                {
                    // Loads the stored group with its settings and sensors; First throws if no
                    // group has this ID.
                    var settings = db.ScopedSensorSettings
                        .Include(m => m.SensorSettings)
                        .Include(m => m.Sensors)
                        .First(m => m.ID == viewModel.ID);

                    // The sensor type is chosen by matching SettingsType against the runtime type
                    // of the submitted settings, after loading all sensor types into memory; First
                    // throws when none matches.
                    var sensorType = db.SensorTypes.ToList().First(m => m.SettingsType == viewModel.SensorSettings.GetType());
                    settings.SensorSettings.GroupName = viewModel.SensorSettings.GroupName;
                    settings.CustomerId = viewModel.CustomerId;
                    // A facility is kept only with a customer, so a null CustomerId clears
                    // FacilityId. The scope is set before the check below, so sensors are compared
                    // with the new scope: a sensor on customer A, when the group moves to B, makes
                    // Save throw before anything is saved.
                    settings.FacilityId = viewModel.CustomerId == null ? null : viewModel.FacilityId;

                    // Validation
                    if (settings.Sensors.Any(m => m.CustomerId != settings.CustomerId || m.FacilityId != settings.FacilityId))   // Settings group to update is not in scope
                        throw new ValidationException(LocalizedText.ScopedSensorSettingsController_Exception_SettingsGroupNotInScope);

                    // Check if any values have changed
                    var changedValues = sensorType.SettingsProperties
                        .Select(m => new
                        {
                            Property = m.PropertyInfo,
                            OldValue = m.PropertyInfo.GetValue(settings.SensorSettings),
                            NewValue = m.PropertyInfo.GetValue(viewModel.SensorSettings)
                        })
                        .Where(m => !object.Equals(m.OldValue, m.NewValue));

                    // The change list is deferred, so Any and the loop each recompute it, and each
                    // property is compared before it is set. A change to GroupName or scope alone
                    // leaves SettingsInSync untouched.
                    if (changedValues.Any())
                    {
                        foreach (var prop in changedValues)
                            prop.Property.SetValue(settings.SensorSettings, prop.NewValue);

                        foreach (var sensor in settings.Sensors)
                            sensor.SettingsInSync = false;
                    }
                }

                db.SaveChanges();
            });
    }
}
