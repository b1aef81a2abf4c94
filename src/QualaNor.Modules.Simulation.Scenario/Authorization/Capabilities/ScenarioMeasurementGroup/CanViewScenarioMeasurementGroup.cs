/*
 * Defines the view-level capability for scenario measurement groups: a fixed ID, a set of read
 * actions and views, and localized display text. The edit capability derives from this class, so
 * everything registered here is registered for editing too, and removing an entry here affects
 * both.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Simulation.Resources;
using QualaNor.Modules.Simulation.Scenario.Controllers;

namespace QualaNor.Modules.Simulation.Scenario.Authorization.Capabilities.ScenarioMeasurementGroup
{
  [JSViewModel]
  public class CanViewScenarioMeasurementGroup:CanViewCapability
  {
    public CanViewScenarioMeasurementGroup()
    {
      // A constant Guid literal, so each instance gets the same ID.
      ID = new Guid("cf3ea815-f49f-44ac-983a-afdaa13cdbb0");

      // Each call chains on the returned builder; an action permission pairs a controller type
      // with an action name, and nameof makes the compiler reject names that no longer exist on
      // that controller.
      permissionsBuilder
        .AddActionPermission<ScenarioMeasurementGroupsController>(nameof(ScenarioMeasurementGroupsController.GetFilteredScenarioMeasurementGroups))
        .AddActionPermission<ScenarioMeasurementGroupsController>(nameof(ScenarioMeasurementGroupsController.GetMany))
        .AddActionPermission<ScenarioMeasurementGroupsController>(nameof(ScenarioMeasurementGroupsController.GetScenarioMeasurementGroupMeasurands))
        .AddActionPermission<ScenarioMeasurementGroupsController>(nameof(ScenarioMeasurementGroupsController.GetScenarioMeasurementGroupSensorReferences))
        .AddActionPermission<ScenarioMeasurementGroupsController>(nameof(ScenarioMeasurementGroupsController.GetOne))
        .AddActionPermission<ScenarioMeasurementGroupsController>(nameof(ScenarioMeasurementGroupsController.GetOptions))
        .AddActionPermission<ScenarioMeasurementGroupsController>(nameof(ScenarioMeasurementGroupsController.GetOption))
        .AddActionPermission<ScenarioMeasurementGroupMeasurandsController>(nameof(ScenarioMeasurementGroupMeasurandsController.GetMany))
        .AddActionPermission<ScenarioMeasurementGroupMeasurandsController>(nameof(ScenarioMeasurementGroupMeasurandsController.GetOne))
        .AddActionPermission<ScenarioMeasurementGroupSensorReferencesController>(nameof(ScenarioMeasurementGroupSensorReferencesController.GetMany))
        .AddActionPermission<ScenarioMeasurementGroupSensorReferencesController>(nameof(ScenarioMeasurementGroupSensorReferencesController.GetOne))
        .AddViewPermission("Simulation.Scenario/Views/ScenarioMeasurementGroup/Index.cshtml")
        .AddViewPermission("Simulation.Scenario/Views/ScenarioMeasurementGroup/Overview.cshtml");
    }
    public override string DisplayName => LocalizedText.CanViewScenarioMeasurementGroup_DisplayName;

    public override string Description => LocalizedText.CanViewScenarioMeasurementGroup_Description;
  }
}
