/*
 * Grants editing of user medical records on top of what the view capability for user medicals
 * registers. It adds save, remove and validation, the lookups the edit page calls, and the medical
 * wizard page and edit view.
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
	public class CanEditUserMedicalsCapability : CanViewUserMedicalsCapability
	{
		public CanEditUserMedicalsCapability() : base()
		{
			base.ID = new Guid("34BE97E9-9330-4F87-9717-1AB6CA320F38");
			// GetMedicalDates, Save, Remove and Validate appear only at this level, so a view-only
			// holder reaches neither the date calculation nor any write.
			permissionsBuilder
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.Save))
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.Remove))
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.GetOne))
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.GetFitnessCategories))
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.GetMedicalDates))
            .AddActionPermission<UserMedicalsController>(nameof(UserMedicalsController.Validate))
            .AddViewPermission("/DcsCompatibility/Views/Shared/UserWizardTemplates/PageTemplates/MedicalPage.cshtml")
            .AddViewPermission("/ClassifiedWorkers/Views/UserMedical/Edit.cshtml");
		}
		/// <summary>
		/// Display name and description come from the localized resources, one key per capability.
		/// </summary>
		public override string DisplayName => LocalizedText.CanEditUserMedicalsCapability_DisplayName;
		public override string Description => LocalizedText.CanEditUserMedicalsCapability_Description;
	}
}
