/*
 * Grants starting, stopping and pausing simulation sets: ToggleSimulation on
 * SimulationSetController, plus the TogglePause action, which is given by path rather than by
 * controller type. It derives directly from Capability. It therefore inherits none of the
 * simulation-set view capabilities, unlike the edit-set capability, which also grants
 * ToggleSimulation.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Simulation.Controllers;
using QualaNor.Modules.Simulation.Resources;

namespace QualaNor.Modules.Simulation.Authorization.Capabilities.StartStopSimulationSet;

[JSViewModel]
public class
    CanStartStopSimulationSetCapability : Capability
{
    public CanStartStopSimulationSetCapability()
    {
        ID = new Guid("fd4a5372-c4c5-48ef-955d-25adb4801964");
        permissionsBuilder
            .AddActionPermission<SimulationSetController>(nameof(SimulationSetController.ToggleSimulation))
            .AddActionPermission("/ScenarioSimulationSets/TogglePause");
    }

    public override string DisplayName => LocalizedText.CanStartStopSimulationSetCapability_DisplayName;
    public override string Description => LocalizedText.CanStartStopSimulationSetCapability_Description;
}
