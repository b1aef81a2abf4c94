/*
 * Defines the read-only capability for occupational categories. Its constructor registers the
 * controller's read actions and the index, filter and paginator views through the inherited
 * permissions builder, and its display name and description come from localized resources. The
 * edit capability derives from this class, so this constructor also runs for that type, and
 * everything registered here carries into editing.
 */
using System;

namespace QualaNor.Modules.DcsCompatibility.Authorization.Capabilities.OccupationalCategory
{
	using QualaNor.Core.Authentication.Capabilities.Abstractions;
	using QualaNor.Mvc.Controllers;
	using Sylenix.CS.Attributes;
	using QualaNor.Core.Authentication;
	using QualaNor.Core.Authentication.Capabilities.Attributes;

	[JSViewModel]
	[FixedRole("0ac5e5a3-991a-44de-bc12-911f5a6622d2")]
	public class CanViewOccupationalCategoriesCapability : CanViewCapability
	{
		public CanViewOccupationalCategoriesCapability()
		{
			// A derived class's constructor runs after this one and overwrites this value with its
			// own ID.
			this.ID = new Guid("E516C076-2FC5-475C-AE6D-28C3F46D11FC");

			this.permissionsBuilder
				.AddActionPermission<OccupationalCategoriesController>("GetMany")
				.AddActionPermission<OccupationalCategoriesController>("GetOne")
				.AddActionPermission<OccupationalCategoriesController>("GetOptions")
				.AddActionPermission<OccupationalCategoriesController>("GetOption")
				.AddActionPermission<OccupationalCategoriesController>("GetFilteredOccupationalCategories")
				.AddViewPermission("/DcsCompatibility/Views/OccupationalCategory/Index.cshtml")
				.AddViewPermission("/DcsCompatibility/Views/Shared/FilterTemplates/OccupationalCategoryIndexFilter.cshtml")
				.AddViewPermission("/DcsCompatibility/Views/Shared/PaginatorTemplates/OccupationalCategoryPaginator.cshtml");
		}

		public override string DisplayName
		{
			get
			{
				return Resources.LocalizedText.CanViewOccupationalCategoriesCapability_DisplayName;
			}
		}

		public override string Description
		{
			get
			{
				return Resources.LocalizedText.CanViewOccupationalCategoriesCapability_Description;
			}
		}
	}
}
