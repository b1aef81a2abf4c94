/*
 * Defines the edit capability for scenario simulation sets. It calls the base constructor first,
 * so it keeps whatever the view capability grants. It then adds the write actions on the set,
 * point, position, position value, set measurement group and timeline point controllers, plus
 * three editor views. The capability carries its own fixed GUID.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Simulation.Scenario.Controllers;

namespace QualaNor.Modules.Simulation.Scenario.Authorization.Capabilities.ScenarioSimulationSet;

[JSViewModel]
public class CanEditScenarioSimulationSet : CanViewScenarioSimulationSet
{
    /// <summary>
    /// Both texts are read from the module's localized resource strings instead of being held in
    /// the class.
    /// </summary>
    public override string DisplayName => Resources.LocalizedText.CanEditScenarioSimulationSet_DisplayName;
    public override string Description => Resources.LocalizedText.CanEditScenarioSimulationSet_Description;

    public CanEditScenarioSimulationSet() : base()
    {
        // This assignment runs after the base constructor, so it overwrites any ID set there and
        // gives this capability its own fixed identity.
        ID = new Guid("A8670795-6AB1-4D11-929F-D551B11EC7D8");

        // Permissions build up on the builder inherited from the view capability. A lambda entry
        // names the action through the method call, and default! only fills the parameter so the
        // call compiles. A string entry names the action directly, such as "Delete" on the sets
        // controller. The compiler cannot check a string, so it must match the action name
        // exactly.
        permissionsBuilder
            //ScenarioSimulationSetsController
            .AddActionPermission<ScenarioSimulationSetsController>(x => x.Save(default!))
            .AddActionPermission<ScenarioSimulationSetsController>(x => x.Remove(default!))
            .AddActionPermission<ScenarioSimulationSetsController>("Delete")
            .AddActionPermission<ScenarioSimulationSetsController>(x => x.TogglePause(default!))

            //ScenarioPointsController
            .AddActionPermission<ScenarioPointsController>(x => x.Save(default!))
            .AddActionPermission<ScenarioPointsController>(x => x.Delete(default!))
            .AddActionPermission<ScenarioPointsController>("Remove")
            .AddActionPermission<ScenarioPointsController>("InitializePosition")

            //ScenarioPointPositionsController
            .AddActionPermission<ScenarioPointPositionsController>(x => x.Save(default!))
            .AddActionPermission<ScenarioPointPositionsController>("Remove")

            //ScenarioPointPositionMeasurmentGroupValuesController
            .AddActionPermission<ScenarioPointPositionMeasurmentGroupValuesController>("Remove")

            //ScenarioSimulationSetMeasurementGroupsController
            .AddActionPermission<ScenarioSimulationSetMeasurementGroupsController>(x => x.Save(default!))
            .AddActionPermission<ScenarioSimulationSetMeasurementGroupsController>(x => x.Delete(default!))
            .AddActionPermission<ScenarioSimulationSetMeasurementGroupsController>("Remove")

            //ScenarioTimelinePointsController
            .AddActionPermission<ScenarioTimelinePointsController>(x => x.Save(default!))
            .AddActionPermission<ScenarioTimelinePointsController>(x => x.Delete(default!))
            .AddActionPermission<ScenarioTimelinePointsController>("Remove")

            //Views
            .AddViewPermission("Simulation.Scenario/Views/ScenarioSimulationSet/Edit.cshtml")
            .AddViewPermission("Simulation.Scenario/Views/ScenarioSimulationSet/TimelineEditor.cshtml")
            .AddViewPermission("Simulation.Scenario/Views/ScenarioSimulationSet/Overview.cshtml");
    }
}
