/*
 * Defines a capability that grants access to scoped sensor settings. Its constructor gives it a
 * fixed ID and registers the controller actions and Razor views it covers through the inherited
 * permissionsBuilder. The display name and description come from localized resources.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Mvc.Controllers;
using QualaNor.Mvc.Resources;

namespace QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings
{
    [JSViewModel]
    public class CanViewScopedSensorSettingsCapability : CanViewCapability
    {
        public CanViewScopedSensorSettingsCapability()
        {
            ID = new Guid("AF2D4305-809F-42E7-8C15-B9E714110A75");

            // The grant also includes reads on the unscoped SensorSettingsController. Action names
            // go through nameof, so renaming an action breaks the build instead of silently
            // dropping its permission.
            permissionsBuilder
                .AddActionPermission<SensorSettingsController>(nameof(SensorSettingsController.GetMany))
                .AddActionPermission<SensorSettingsController>(nameof(SensorSettingsController.GetOne))
                .AddActionPermission<ScopedSensorSettingsController>(nameof(ScopedSensorSettingsController.GetMany))
                .AddActionPermission<ScopedSensorSettingsController>(nameof(ScopedSensorSettingsController.GetOne))
                .AddActionPermission<ScopedSensorSettingsController>(nameof(ScopedSensorSettingsController.GetSensors))
                .AddActionPermission<ScopedSensorSettingsController>(nameof(ScopedSensorSettingsController.GetFilteredScopedSensorSettings))
                .AddActionPermission<SensorSettingsController>(nameof(SensorSettingsController.GetFilteredSensorSettings))

                .AddViewPermission("~/Views/ScopedSensorSettings/Index.cshtml")
                .AddViewPermission("~/Views/ScopedSensorSettings/Overview.cshtml")
                .AddViewPermission("~/Views/Shared/DisplayTemplates/FilterTemplates/ScopedSensorSettingsIndexFilter.cshtml")
                .AddViewPermission("~/Views/Shared/DisplayTemplates/Paginators/ScopedSensorSettingsPaginator.cshtml");
        }

        /// <summary>
        /// The wording lives in the LocalizedText resources, so text changes are made there.
        /// </summary>
        public override string DisplayName => LocalizedText.CanViewScopedSensorSettingsCapability_DisplayName;

        public override string Description => LocalizedText.CanViewScopedSensorSettingsCapability_Description;
    }
}
