/*
 * Grants saving and removing occupational categories, plus the edit view, on top of every view
 * permission it inherits from the viewing capability.
 */
using System;

namespace QualaNor.Modules.DcsCompatibility.Authorization.Capabilities.OccupationalCategory
{
	using Sylenix.CS.Attributes;
	using QualaNor.Core.Authentication;
	using QualaNor.Mvc.Controllers;

	[JSViewModel]
	public class CanEditOccupationalCategoriesCapability : CanViewOccupationalCategoriesCapability
	{
		public CanEditOccupationalCategoriesCapability()
		{
			// The base constructor has already run and set the viewing ID, so this assignment
			// replaces it and the two capabilities keep distinct identifiers.
			this.ID = new Guid("69C5DDB1-E529-43FD-8D1A-4A2CDE6FADED");

			this.permissionsBuilder
				.AddActionPermission<OccupationalCategoriesController>("Save")
				.AddActionPermission<OccupationalCategoriesController>("Remove")
				.AddViewPermission("/DcsCompatibility/Views/OccupationalCategory/Edit.cshtml");
		}

		public override string DisplayName
		{
			get
			{
				return Resources.LocalizedText.CanEditOccupationalCategoriesCapability_DisplayName;
			}
		}

		public override string Description
		{
			get
			{
				return Resources.LocalizedText.CanEditOccupationalCategoriesCapability_Description;
			}
		}
	}
}
