/*
 * Grants read access to sensor configuration data: listing models, reading a sensor's
 * configuration and the measurement configurations, checking whether a sensor is in an active
 * scenario, and the shared simulation templates view. It derives from CanViewCapability. Both the
 * view-set capability and the edit-sensor-configuration capability derive from it, so they inherit
 * every permission registered here.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Simulation.Controllers;
using QualaNor.Modules.Simulation.Resources;
namespace QualaNor.Modules.Simulation.Authorization.Capabilities.SimulationSet;

[JSViewModel]
public class CanViewSimulationSensorConfigurationCapability : CanViewCapability
{
    public CanViewSimulationSensorConfigurationCapability()
    {
        ID = new Guid("fed0f231-3717-4eb1-b2a9-4de2733ab2e1");
        permissionsBuilder
            .AddActionPermission<SimulationController>(nameof(SimulationController.GetModels))
            .AddActionPermission<SimulationController>(nameof(SimulationController.IsSensorInActiveScenario))
            .AddActionPermission<SimulationController>(nameof(SimulationController.GetSensorConfigurationForSensor))
            .AddActionPermission<SimulationController>(nameof(SimulationController.GetMeasurementConfigurations))
            .AddViewPermission("Simulation/Views/Shared/SimulationTemplates.cshtml");
    }

    public override string DisplayName => LocalizedText.CanViewSimulationSensorConfigurationCapability_DisplayName;

    public override string Description => LocalizedText.CanViewSimulationSensorConfigurationCapability_Description;
}
