/*
 * Grants read access to sensor types. It covers six read actions on SensorTypesController, GetOne
 * on CustomSensorTypesController and the sensor type index view, and its fixed ID is set after the
 * permissions are built.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Mvc.Controllers;
using QualaNor.Mvc.Resources;

namespace QualaNor.Mvc.Authorization.Capabilities.SensorType;

/// <summary>
/// Read-only access to the sensor types; the add capability builds on it.
/// </summary>
[JSViewModel]
public class CanViewSensorTypesCapability : CanViewCapability
{
    public CanViewSensorTypesCapability()
    {
        // nameof ties each action entry to a real controller method, so renaming one fails to
        // compile here. The view path is a plain string and gets no such check.
        permissionsBuilder
            .AddActionPermission<SensorTypesController>(nameof(SensorTypesController.GetMany))
            .AddActionPermission<SensorTypesController>(nameof(SensorTypesController.GetOne))
            .AddActionPermission<SensorTypesController>(nameof(SensorTypesController.GetOptions))
            .AddActionPermission<SensorTypesController>(nameof(SensorTypesController.GetOption))
            .AddActionPermission<SensorTypesController>(nameof(SensorTypesController.GetSensorTypes))
            .AddActionPermission<SensorTypesController>(nameof(SensorTypesController.GetFilteredAssetTypes))
            .AddActionPermission<CustomSensorTypesController>(nameof(CustomSensorTypesController.GetOne))
            .AddViewPermission("~/Views/SensorType/Index.cshtml");

        // Fixed identifier; the add capability replaces it with its own after this runs.
        ID = new Guid("5B0E1C43-7D2A-4F61-9A8E-3C4B2D1F6E07");
    }

    /// <summary>
    /// Both texts are read from LocalizedText on each access.
    /// </summary>
    public override string DisplayName => LocalizedText.CanViewSensorTypesCapability_DisplayName;

    public override string Description => LocalizedText.CanViewSensorTypesCapability_Description;
}
