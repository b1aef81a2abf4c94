/*
 * Grants editing simulation sets: deleting, saving, duplicating and starting or stopping sets,
 * deleting sensor configurations, calling Remove, and opening the edit view. It derives from the
 * view-set capability, which derives from the view-sensor-configuration capability. Their
 * constructors run first and add the read permissions, and this constructor then appends the edit
 * permissions to the same builder.
 */
using System;
using QualaNor.Core.Authentication;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Simulation.Controllers;
using QualaNor.Modules.Simulation.Resources;
namespace QualaNor.Modules.Simulation.Authorization.Capabilities.SimulationSet;

[JSViewModel]
public class CanEditSimulationSetCapability : CanViewSimulationSetCapability
{
    public CanEditSimulationSetCapability()
    {
        ID = new Guid("51aeee86-ceb1-4021-b9e9-83eb6c35c730");
        // ToggleSimulation is also granted by the start/stop capability, which does not derive
        // from these view capabilities.
        permissionsBuilder
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.DeleteSimulationSet))
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.DeleteSensorConfiguration))
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.Remove))
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.Save))
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.DuplicateSimulationSet))
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.ToggleSimulation))
            .AddViewPermission("Simulation/Views/SimulationSet/Edit.cshtml");
    }

    public override string DisplayName => LocalizedText.CanEditSimulationSetCapability_DisplayName;

    public override string Description => LocalizedText.CanEditSimulationSetCapability_Description;
}
