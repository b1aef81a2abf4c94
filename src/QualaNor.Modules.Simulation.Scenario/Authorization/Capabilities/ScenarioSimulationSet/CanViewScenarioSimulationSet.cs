/*
 * Defines the view-level capability for scenario simulation sets. It registers read actions on the
 * simulation-set, point, point-position, timeline-point, measurement-group-value and
 * simulation-set measurement-group controllers, plus the shared scenario header view. Unlike the
 * measurement-group capabilities, its localized text comes from the Scenario module's own
 * resources namespace.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Simulation.Scenario.Controllers;
using QualaNor.Modules.Simulation.Scenario.Resources;

namespace QualaNor.Modules.Simulation.Scenario.Authorization.Capabilities.ScenarioSimulationSet
{
  [JSViewModel]
  public class CanViewScenarioSimulationSet:CanViewCapability
  {
    public CanViewScenarioSimulationSet()
    {
      // A constant Guid literal, so this capability's ID is the same on every construction.
      ID = new Guid("253fe9d0-01c1-4bf9-b983-1f718221bb10");

      // The chain mixes controllers rather than grouping them; each entry pairs a controller type
      // with an action name taken from nameof, so a renamed or removed action fails to compile
      // here.
      permissionsBuilder
        .AddActionPermission<ScenarioSimulationSetsController>(nameof(ScenarioSimulationSetsController.GetOne))
        .AddActionPermission<ScenarioSimulationSetsController>(nameof(ScenarioSimulationSetsController.GetScenarioPoints))
        .AddActionPermission<ScenarioTimelinePointsController>(nameof(ScenarioTimelinePointsController.GetScenarioPointPositions))
        .AddActionPermission<ScenarioSimulationSetsController>(nameof(ScenarioSimulationSetsController.GetTimelinePoints))
        .AddActionPermission<ScenarioPointPositionsController>(nameof(ScenarioPointPositionsController.GetScenarioPointPositionMeasurmentGroupValues))
        .AddActionPermission<ScenarioPointPositionMeasurmentGroupValuesController>(nameof(ScenarioPointPositionMeasurmentGroupValuesController.GetMany))
        .AddActionPermission<ScenarioPointPositionMeasurmentGroupValuesController>(nameof(ScenarioPointPositionMeasurmentGroupValuesController.GetOne))
        .AddActionPermission<ScenarioPointPositionsController>(nameof(ScenarioPointPositionsController.GetMany))
         .AddActionPermission<ScenarioPointPositionsController>(nameof(ScenarioPointPositionsController.GetOne))
        .AddActionPermission<ScenarioPointsController>(nameof(ScenarioPointsController.GetMany))
        .AddActionPermission<ScenarioPointsController>(nameof(ScenarioPointsController.GetOne))
        .AddActionPermission<ScenarioSimulationSetMeasurementGroupsController>(nameof(ScenarioSimulationSetMeasurementGroupsController.GetMany))
        .AddActionPermission<ScenarioSimulationSetMeasurementGroupsController>(nameof(ScenarioSimulationSetMeasurementGroupsController.GetOne))
        .AddActionPermission<ScenarioTimelinePointsController>(nameof(ScenarioTimelinePointsController.GetMany))
        .AddActionPermission<ScenarioTimelinePointsController>(nameof(ScenarioTimelinePointsController.GetOne))
        .AddActionPermission<ScenarioSimulationSetsController>(nameof(ScenarioSimulationSetsController.GetScenarioSimulationSetMeasurementGroups))
        .AddActionPermission<ScenarioSimulationSetsController>(nameof(ScenarioSimulationSetsController.GetMany))
         .AddViewPermission("Simulation.Scenario/Views/Shared/SimulationScenarioHeader.cshtml");
    }
    public override string DisplayName => LocalizedText.CanViewScenarioSimulationSet_DisplayName;

    public override string Description => LocalizedText.CanViewScenarioSimulationSet_Description;
  }


}
