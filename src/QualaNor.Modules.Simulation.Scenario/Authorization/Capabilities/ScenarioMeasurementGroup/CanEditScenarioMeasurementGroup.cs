/*
 * Defines the edit-level capability for scenario measurement groups by extending the view-level
 * capability with write actions on three controllers and the edit view. The base constructor runs
 * before this one, so the view registrations are made first and these additions follow on the same
 * instance.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Modules.Simulation.Resources;
using QualaNor.Modules.Simulation.Scenario.Controllers;

namespace QualaNor.Modules.Simulation.Scenario.Authorization.Capabilities.ScenarioMeasurementGroup
{
  [JSViewModel]
  public class CanEditScenarioMeasurementGroup:CanViewScenarioMeasurementGroup
  {
    public CanEditScenarioMeasurementGroup()
    {
      // A constant Guid literal, so every instance of this capability reports the same ID,
      // distinct from the view capability's.
      ID = new Guid("08557593-19de-47ab-9549-569dcf301109");

      permissionsBuilder
        .AddActionPermission<ScenarioMeasurementGroupsController>(nameof(ScenarioMeasurementGroupsController.Save))
        .AddActionPermission<ScenarioMeasurementGroupsController>(nameof(ScenarioMeasurementGroupsController.Remove))
        .AddActionPermission<ScenarioMeasurementGroupMeasurandsController>(nameof(ScenarioMeasurementGroupMeasurandsController.Remove))
        .AddActionPermission<ScenarioMeasurementGroupMeasurandsController>(nameof(ScenarioMeasurementGroupMeasurandsController.Create))
        .AddActionPermission<ScenarioMeasurementGroupMeasurandsController>(nameof(ScenarioMeasurementGroupMeasurandsController.Delete))
        .AddActionPermission<ScenarioMeasurementGroupSensorReferencesController>(nameof(ScenarioMeasurementGroupMeasurandsController.Delete))
        .AddActionPermission<ScenarioMeasurementGroupSensorReferencesController>(nameof(ScenarioMeasurementGroupsController.Remove))
        .AddActionPermission<ScenarioMeasurementGroupSensorReferencesController>(nameof(ScenarioMeasurementGroupSensorReferencesController.Save))
        .AddViewPermission("Simulation.Scenario/Views/ScenarioMeasurementGroup/Edit.cshtml");
    }
    /// <summary>
    /// Display text comes from the localized resources rather than from the class name.
    /// </summary>
    public override string DisplayName => LocalizedText.CanEditScenarioMeasurementGroup_DisplayName;

    public override string Description => LocalizedText.CanEditScenarioMeasurementGroup_Description;
  }
}
