/*
 * Declares the read capability for custom provider definitions, tied to a fixed role through its
 * attribute. It covers the list, single-item, option and filtered lookups on the controller, plus
 * the index view. The edit capability derives from this class, so every permission registered here
 * is also registered for edit.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Authentication.Capabilities.Attributes;
using QualaNor.Mvc.Controllers;
using QualaNor.Mvc.Resources;
using System;

namespace QualaNor.Mvc.Authorization.Capabilities.CustomProviderDefinition
{
	[JSViewModel]
	[FixedRole("0ac5e5a3-991a-44de-bc12-911f5a6622d2")]
	public class CanViewCustomProviderDefinitionsCapability : CanViewCapability
	{
		public CanViewCustomProviderDefinitionsCapability()
		{
			// Using nameof means that renaming a controller action breaks the build instead of
			// leaving a stale permission name.
			permissionsBuilder
				.AddActionPermission<CustomProviderDefinitionsController>(nameof(CustomProviderDefinitionsController.GetMany))
				.AddActionPermission<CustomProviderDefinitionsController>(nameof(CustomProviderDefinitionsController.GetOne))
				.AddActionPermission<CustomProviderDefinitionsController>(nameof(CustomProviderDefinitionsController.GetOptions))
				.AddActionPermission<CustomProviderDefinitionsController>(nameof(CustomProviderDefinitionsController.GetOption))
				.AddActionPermission<CustomProviderDefinitionsController>(nameof(CustomProviderDefinitionsController.GetFilteredCustomProviderDefinitions))
				.AddViewPermission("~/Views/CustomProviderDefinition/Index.cshtml");

			// A derived constructor overwrites this ID after this one runs, so only instances of
			// this exact class keep it.
			ID = new Guid("528D3AB1-9D3A-4993-83E5-EA602A1D3C41");
		}

		public override string DisplayName => LocalizedText.CanViewCustomProviderDefinitionsCapability_DisplayName;

		public override string Description => LocalizedText.CanViewCustomProviderDefinitionsCapability_Description;
	}
}
