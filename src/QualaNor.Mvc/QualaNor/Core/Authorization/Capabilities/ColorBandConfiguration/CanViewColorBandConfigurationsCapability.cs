/*
 * Defines the permission set for viewing color band configurations. A fixed ID identifies the
 * capability, and the constructor lists the controller actions, route paths and Index view that it
 * unlocks. The display name and description are read from localized resources.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Map.Controllers;

namespace QualaNor.Core.Authorization.Capabilities.ColorBandConfiguration
{
    using System;

    [JSViewModel]
	public class CanViewColorBandConfigurationsCapability : CanViewCapability
	{
		
		public CanViewColorBandConfigurationsCapability()
		{
			// The ID is a fixed literal rather than a generated one, so the capability keeps the
			// same identity every time it is constructed.
			ID=new Guid("5edd8796-dc21-49f9-8f6c-1ac39202b952");
			// Access is granted in two ways: by controller type with action name, and by route
			// path string. The two lists differ: GetBands and GetSensorTypeConfigs appear only as
			// typed actions, GetColorBandConfigurations only as a path, and Save is in neither.
			permissionsBuilder
				.AddActionPermission<ColorBandConfigurationController>("GetFilteredColorBandConfigurations")
				.AddActionPermission<ColorBandConfigurationController>("GetOption")
				.AddActionPermission<ColorBandConfigurationController>("GetOptions")
				.AddActionPermission<ColorBandConfigurationController>("GetMany")
				.AddActionPermission<ColorBandConfigurationController>("GetOne")
				.AddActionPermission<ColorBandConfigurationController>("GetBands")
				.AddActionPermission<ColorBandConfigurationController>("GetSensorTypeConfigs")
				.AddActionPermission("/ColorBandConfiguration/GetFilteredColorBandConfigurations")
				.AddActionPermission("/ColorBandConfiguration/GetOption")
				.AddActionPermission("/ColorBandConfiguration/GetOptions")
				.AddActionPermission("/ColorBandConfiguration/GetMany")
				.AddActionPermission("/ColorBandConfiguration/GetColorBandConfigurations")
				.AddActionPermission("/ColorBandConfiguration/GetOne")
				.AddViewPermission("~/Views/ColorBandConfiguration/Index.cshtml");
		}
		
		public override string DisplayName => Mvc.Resources.LocalizedText.CanViewColorBandCapability_DisplayName;

		public override string Description => Mvc.Resources.LocalizedText.CanViewColorBandCapability_DisplayName;
	}
}
