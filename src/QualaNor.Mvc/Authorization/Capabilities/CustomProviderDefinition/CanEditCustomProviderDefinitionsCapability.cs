/*
 * Adds save and remove rights plus the edit view on top of the read rights inherited from the view
 * capability, under its own ID.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Mvc.Controllers;
using QualaNor.Mvc.Resources;
using System;

namespace QualaNor.Mvc.Authorization.Capabilities.CustomProviderDefinition
{
	[JSViewModel]
	public class CanEditCustomProviderDefinitionsCapability : CanViewCustomProviderDefinitionsCapability
	{
		public CanEditCustomProviderDefinitionsCapability()
		{
			// The base constructor runs first and has already put the read actions on
			// permissionsBuilder, so these calls extend that same builder.
			permissionsBuilder
				.AddActionPermission<CustomProviderDefinitionsController>(nameof(CustomProviderDefinitionsController.Save))
				.AddActionPermission<CustomProviderDefinitionsController>(nameof(CustomProviderDefinitionsController.Remove))
							.AddViewPermission("/#//CustomProviderDefinition/Edit");

			// This runs after the base constructor set its own ID, so this value is the one an
			// edit capability keeps.
			ID = new Guid("DB925A4E-9030-4090-BE2D-B14A3DBF5BC5");
		}

		public override string DisplayName => LocalizedText.CanEditCustomProviderDefinitionsCapability_DisplayName;

		public override string Description => LocalizedText.CanEditCustomProviderDefinitionsCapability_Description;
	}
}
