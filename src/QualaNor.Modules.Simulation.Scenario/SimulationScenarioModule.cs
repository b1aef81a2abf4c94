/*
 * Describes the scenario simulation module to the host. It registers five entity validators
 * covering measurement group sensors, measurands, scenario point values, simulation set groups and
 * timeline points. It also adds a scenario measurement groups link to the system menu's Simulation
 * group, and leaves the main menu empty.
 */
using Microsoft.Extensions.DependencyInjection;

using QualaNor.Core.Extensions;
using QualaNor.Modules.Simulation.Scenario.Validation.EntityValidators;

using System.Reflection;

namespace QualaNor.Modules.Simulation.Scenario;

/// <summary>
/// Scenario-based simulation: measurement groups, scenario points and their timeline, added to the
/// simulation sets of the Simulation module.
/// </summary>
public class SimulationScenarioModule : IModuleRegistration
{
    /// <summary>
    /// The GUID is parsed once during type initialization. The version comes from this assembly.
    /// </summary>
    private static readonly Module moduleInfo = new Module
    {
        ID = System.Guid.Parse("5a7c2e91-8d34-4f6b-a0e2-93c1d45b7f08"),
        Name = "Simulation.Scenario",
        DisplayName = "Scenario Simulation",
        TypeName = "QualaNor.Modules.Simulation.Scenario",
        Version = typeof(SimulationScenarioModule).GetTypeInfo().Assembly.GetName().Version
    };

    /// <inheritdoc />
    public Module ModuleInfo => moduleInfo;

    /// <inheritdoc />
    public void ConfigureServices(IServiceCollection container)
    {
        // Each AddEntityValidator call returns a value that is not needed, and the discard makes
        // that explicit.
        _ = container.AddEntityValidator<MeasurementGroupSensorReferenceValidator>();
        _ = container.AddEntityValidator<ScenarioMeasurementGroupMeasurandValidator>();
        _ = container.AddEntityValidator<ScenarioPointPositionMeasurementGroupValueValidator>();
        _ = container.AddEntityValidator<ScenarioSimulationSetMeasurementGroupValidator>();
        _ = container.AddEntityValidator<ScenarioTimelinePointValidator>();
    }

    /// <inheritdoc />
    public void UpdateMainMenu(MenuGroupBuilder mainMenu)
    {
    }

    /// <inheritdoc />
    public void UpdateSystemMenu(MenuBuilder systemMenu)
    {
        // The group title is taken from the core resources rather than this module's own, and the
        // link uses a client-side hash route.
        _ = systemMenu.AddOrUpdateGroup(new GroupMenuItem(Core.Resources.LocalizedText.GroupMenuItem_Simulation_Title, null)
        {
            Items = [
                new UrlMenuItem(Core.Resources.LocalizedText.ScenarioMeasurementGroups, null) { Url = "#/Simulation.Scenario/ScenarioMeasurementGroup/Index" }
            ]
        });
    }
}
