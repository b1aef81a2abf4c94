/*
 * Defines a capability that extends the sensor type view capability with the right to save custom
 * sensor types and open their edit view, using its own ID and localized text.
 */
namespace QualaNor.Mvc.Authorization.Capabilities.SensorType;

using Sylenix.CS.Attributes;
using Core.Authentication;
using QualaNor.Mvc.Controllers;

[JSViewModel]
public class CanAddSensorTypesCapability : CanViewSensorTypesCapability
{
    public CanAddSensorTypesCapability()
        :base()
    {
        _ = permissionsBuilder
            .AddActionPermission<CustomSensorTypesController>(nameof(CustomSensorTypesController.Save))
            .AddViewPermission("/#//CustomSensorType/Edit");

        // Assigned after the builder calls and the base constructor, so it replaces any ID the
        // base set.
        ID = new("26D677A2-5360-45E6-A930-2E9573D2A7A2");
    }
    public override string DisplayName => Resources.LocalizedText.CanAddSensorTypesCapability_DisplayName;

    public override string Description => Resources.LocalizedText.CanAddSensorTypesCapability_Description;
}
