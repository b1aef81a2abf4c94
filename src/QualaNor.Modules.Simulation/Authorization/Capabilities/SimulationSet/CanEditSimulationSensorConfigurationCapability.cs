/*
 * Grants saving sensor configurations through SimulationController.SaveSensorConfiguration, on top
 * of every permission of the view-sensor-configuration capability it extends.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Simulation.Controllers;
using QualaNor.Modules.Simulation.Resources;

namespace QualaNor.Modules.Simulation.Authorization.Capabilities.SimulationSet;

[JSViewModel]
public class
    CanEditSimulationSensorConfigurationCapability : CanViewSimulationSensorConfigurationCapability
{
    public CanEditSimulationSensorConfigurationCapability()
    {
        // The base constructor has already run and set its own ID; this assignment replaces it.
        ID = new Guid("ddf210b5-488b-44a3-8255-91b930c247e5");
        permissionsBuilder.AddActionPermission<SimulationController>(nameof(SimulationController.SaveSensorConfiguration));
    }

    public override string DisplayName => LocalizedText.CanEditSimulationSensorConfigurationCapability_DisplayName;

    public override string Description => LocalizedText.CanEditSimulationSensorConfigurationCapability_Description;
}
