/*
 * Defines the capability that lets a user open the vehicle dashboard home page. It supplies a
 * localized display name and description, a fixed identifier, and a permission list built in the
 * constructor through the inherited permissionsBuilder. The list names the controller actions the
 * page calls and the Razor pages and partials it renders. Besides reads, it includes saves on
 * sensors, sample point requests, GPS sample points and view settings, issue and return actions,
 * and the network switch air sample actions. Holding this capability therefore allows those
 * changes too.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.IssueReturn.Controllers;
using QualaNor.Modules.Map.Controllers;
using QualaNor.Modules.Survey.Controllers;
using QualaNor.Mvc.Controllers;
using QualaNor.Modules.Survey.VehicleDashboard.Controllers;
using QualaNor.Modules.Survey.VehicleDashboard.Resources;

namespace QualaNor.Modules.Survey.VehicleDashboard.Authorization.Capabilities.Home
{
    /// <summary>
    /// The subclass adds only a name, a description, an ID and a permission list; everything else
    /// comes from CanViewCapability.
    /// </summary>
    [JSViewModel]
    public class CanViewVehicleDashboardHomeCapability : CanViewCapability
    {
        /// <summary>
        /// The name is read from the resource class on every get, so it follows the current culture
        /// rather than being fixed at construction.
        /// </summary>
        public override string DisplayName
        {
            get { return LocalizedText.CanViewVehicleDashboardHomeCapability_DisplayName; }
        }

        /// <summary>
        /// Like DisplayName, the description is looked up from the localized resources each time it
        /// is read.
        /// </summary>
        public override string Description
        {
            get { return LocalizedText.CanViewVehicleDashboardHomeCapability_Description; }
        }

        /// <summary>
        /// All permissions are registered here, so every instance carries the same set. An action
        /// or view missing from this chain is not granted by this capability.
        /// </summary>
        public CanViewVehicleDashboardHomeCapability()
        {
            // The ID is a literal Guid, so every instance of this capability has the same
            // identifier.
            ID = new Guid("7dc1ad5d-2060-4791-8a11-91490eacd9df");

            // Each action is named with typeof and nameof, so renaming a controller method breaks
            // the build here rather than silently dropping the permission. The air sample entries
            // let this page start, cancel and poll a sample run. The view entries cover the home
            // index, the dialog pages and the header and widget partials.
            permissionsBuilder
                .AddActionPermission(typeof(SensorsController), nameof(SensorsController.SubscribeToState))
                .AddActionPermission(typeof(ViewSettingsController), nameof(ViewSettingsController.GetOne))
                .AddActionPermission(typeof(ReferencePointsController), nameof(ReferencePointsController.GetFilteredReferencePoints))
                .AddActionPermission(typeof(SensorsController), nameof(SensorsController.SubscribeToMostRecent))
                .AddActionPermission(typeof(EventsController), nameof(EventsController.GetFilteredEvents))
                .AddActionPermission(typeof(SamplePointsController), nameof(SamplePointsController.GetFilteredSamplePoints))
                .AddActionPermission(typeof(SensorsController), nameof(SensorsController.GetFilteredSensors))
                .AddActionPermission(typeof(SamplePointRequestsController), nameof(SamplePointRequestsController.GetFilteredSamplePointRequests))
                .AddActionPermission(typeof(SensorsController), nameof(SensorsController.GetOne))
                .AddActionPermission(typeof(SensorsController), nameof(SensorsController.GetIssuedRecords))
                .AddActionPermission(typeof(UsersController), nameof(UsersController.GetOne))
                .AddActionPermission(typeof(AssetsController), nameof(AssetsController.GetOne))
                .AddActionPermission(typeof(ActivitiesController), nameof(ActivitiesController.GetOne))
                .AddActionPermission(typeof(SensorSettingsController), nameof(SensorSettingsController.GetOne))
                .AddActionPermission(typeof(GpsSamplePointRequestsController), nameof(GpsSamplePointRequestsController.Ignore))
                .AddActionPermission(typeof(FacilitiesController), nameof(FacilitiesController.GetOption))
                .AddActionPermission(typeof(FacilitiesController), nameof(FacilitiesController.GetOptions))
                .AddActionPermission(typeof(CustomersController), nameof(CustomersController.GetOptions))
                .AddActionPermission(typeof(CustomersController), nameof(CustomersController.GetOption))
                .AddActionPermission(typeof(EventTriggersController), nameof(EventTriggersController.GetOne))
                .AddActionPermission(typeof(SensorsController), nameof(SensorsController.GetOptions))
                .AddActionPermission(typeof(EventTriggersController), nameof(EventTriggersController.GetEventTriggerCriteria))
                .AddActionPermission(typeof(SensorsController), nameof(SensorsController.GetOption))
                .AddActionPermission(typeof(GpsSamplePointsController), nameof(GpsSamplePointsController.Save))
                .AddActionPermission(typeof(IssueReturnRecordsController), nameof(IssueReturnRecordsController.Return))
                .AddActionPermission(typeof(UsersController), nameof(UsersController.GetFilteredUsers))
                .AddActionPermission(typeof(IssueReturnRecordsController), nameof(IssueReturnRecordsController.NewIssueProcess))
                .AddActionPermission(typeof(SamplePointRequestsController), nameof(SamplePointRequestsController.Save))
                .AddActionPermission(typeof(SensorsController), nameof(SensorsController.Save))
                .AddActionPermission(typeof(SamplePointsController), nameof(SamplePointsController.GetMeasurement))
                .AddActionPermission(typeof(MapLayerController), nameof(MapLayerController.GetOptions))
                .AddActionPermission(typeof(MapLayerController), nameof(MapLayerController.GetOption))
                .AddActionPermission(typeof(ViewSettingsController), nameof(ViewSettingsController.Save))
                .AddActionPermission(typeof(MapLayerController), nameof(MapLayerController.GetOne))
                .AddActionPermission(typeof(NetworkSwitchController), nameof(NetworkSwitchController.TakeAirSample))
                .AddActionPermission(typeof(NetworkSwitchController), nameof(NetworkSwitchController.CancelAirSample))
                .AddActionPermission(typeof(NetworkSwitchController), nameof(NetworkSwitchController.GetAirSampleStatus))

                // Pages
                .AddViewPermission(Survey.VehicleDashboard.Views.Home.Index__cshtml)
                .AddViewPermission(Survey.VehicleDashboard.Views.Shared.SelectSamplePointRequest__cshtml)
                .AddViewPermission(Survey.VehicleDashboard.Views.Shared.SelectVehicle__cshtml)
                .AddViewPermission(Survey.VehicleDashboard.Views.Shared.ProtectiveActionGuidance__cshtml)
                .AddViewPermission(Survey.VehicleDashboard.Views.Shared.SelectRadEye__cshtml)
                .AddViewPermission(Survey.VehicleDashboard.Views.Shared.ReturnPersonalSensor__cshtml)
                .AddViewPermission(Survey.VehicleDashboard.Views.Shared.AcknowledgePag__cshtml)
                .AddViewPermission(Survey.VehicleDashboard.Views.Shared.TakeAirSample__cshtml)

                // Partials
                .AddViewPermission(Survey.VehicleDashboard.Views.Shared.SurveyVehicleDashboardHeader__cshtml)
                .AddViewPermission(Survey.VehicleDashboard.Views.Shared.DisplayTemplates.VehicleWidgetTemplates__cshtml);
        }
    }
}
