/*
 * Grants viewing simulation sets: filtered paging, fetching one or many sets, reading a set's
 * sensor configurations and runs, and the index and overview views. It extends the
 * view-sensor-configuration capability, so those read permissions come with it, and
 * CanEditSimulationSetCapability builds on this one in turn.
 */
using System;
using QualaNor.Core.Authentication;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Simulation.Controllers;
using QualaNor.Modules.Simulation.Resources;

namespace QualaNor.Modules.Simulation.Authorization.Capabilities.SimulationSet;

[JSViewModel]
public class CanViewSimulationSetCapability : CanViewSimulationSensorConfigurationCapability
{
    public CanViewSimulationSetCapability()
    {
        // Overwrites the ID assigned by the base constructor, which runs before this body.
        ID = new Guid("8474c0b3-18ec-4cdf-8642-cd56b04883f8");
        permissionsBuilder
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.GetFilteredSimulationSets))
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.GetOne))
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.GetMany))
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.GetSensorConfigurations))
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.GetSimulationRuns))
            .AddViewPermission("Simulation/Views/SimulationSet/Index.cshtml")
            .AddViewPermission("Simulation/Views/SimulationSet/Overview.cshtml");
    }

    public override string DisplayName => LocalizedText.CanViewSimulationSetCapability_DisplayName;
    public override string Description => LocalizedText.CanViewSimulationSetCapability_Description;
}
