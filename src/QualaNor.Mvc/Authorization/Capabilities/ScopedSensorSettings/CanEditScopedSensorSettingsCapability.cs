/*
 * Defines a capability that extends the scoped sensor settings view capability with edit rights.
 * Its constructor gives it its own ID and registers the controller actions and client view route
 * it permits. Its display name and description come from localized resources.
 */
namespace QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings;

using Sylenix.CS.Attributes;
using Core.Authentication;
using QualaNor.Mvc.Controllers;

[JSViewModel]
public class CanEditScopedSensorSettingsCapability : CanViewScopedSensorSettingsCapability
{
    public CanEditScopedSensorSettingsCapability() : base()
    {
        // Set after the base constructor has run, so this ID replaces any ID the base assigned.
        ID = new("6F65FD42-3AE0-4725-9A16-93D118DA327B");

        // These calls act on the inherited builder after the base constructor has run. The chain's
        // return value is discarded, so only the changes to the builder matter.
        _ = permissionsBuilder
            .AddActionPermission<CustomersController>(nameof(CustomersController.GetOption))
            .AddActionPermission<CustomersController>(nameof(CustomersController.GetOne))
            .AddActionPermission<CustomersController>(nameof(CustomersController.GetOptions))
            .AddActionPermission<FacilitiesController>(nameof(FacilitiesController.GetOption))
            .AddActionPermission<FacilitiesController>(nameof(FacilitiesController.GetOptions))
            .AddActionPermission<FacilitiesController>(nameof(FacilitiesController.GetOne))
            .AddActionPermission<ScopedSensorSettingsController>(nameof(ScopedSensorSettingsController.Save))
            .AddActionPermission<ScopedSensorSettingsController>(nameof(ScopedSensorSettingsController.Remove))
            .AddActionPermission<ScopedSensorSettingsController>(nameof(ScopedSensorSettingsController.GetSensors))
            .AddActionPermission<SensorSettingsController>(nameof(SensorSettingsController.Remove))
            .AddViewPermission("/#//ScopedSensorSettings/Edit");
            
    }

    public override string DisplayName => Resources.LocalizedText.CanEditScopedSensorSettingsCapability_DisplayName;

    public override string Description => Resources.LocalizedText.CanEditScopedSensorSettingsCapability_Description;
}
