/*
 * Defines the read-only capability for user medical records. Its constructor sets a fixed ID and
 * registers the list, single-record, filtered-page and option lookup actions of
 * UserMedicalsController, the user option endpoints, and the index, filter and paginator views.
 * The edit capability derives from this class, so everything listed here also applies to editors.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.ClassifiedWorkers.Controllers;
using QualaNor.Modules.ClassifiedWorkers.Resources;

namespace QualaNor.Modules.ClassifiedWorkers.Authorization.Capabilities.UserMedical
{
	[JSViewModel]
	public class CanViewUserMedicalsCapability : CanViewCapability
	{
		public CanViewUserMedicalsCapability() : base()
		{
			base.ID = new Guid("DCA25222-713E-4716-A743-5DF12ABAC39A");
			permissionsBuilder
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.GetMany))
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.GetOne))
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.GetFilteredUserMedicals))
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.GetFitnessCategories))
            .AddActionPermission<UserMedicalsController>("GetOption")
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.GetOptions))
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.GetOptions))
            .AddActionPermission<UserMedicalsController>("GetOption")
            .AddActionPermission("/Users/GetOptions")
            .AddActionPermission("/Users/GetOption")
            .AddViewPermission("/ClassifiedWorkers/Views/UserMedical/Index.cshtml")
            .AddViewPermission("/ClassifiedWorkers/Views/Shared/FilterTemplates/UserMedicalIndexFilter.cshtml")
            .AddViewPermission("/ClassifiedWorkers/Views/Shared/PaginatorTemplates/UserMedicalPaginator.cshtml");
		}
		public override string DisplayName => LocalizedText.CanViewUserMedicalsCapability_DisplayName;
		public override string Description => LocalizedText.CanViewUserMedicalsCapability_Description;
	}
}
