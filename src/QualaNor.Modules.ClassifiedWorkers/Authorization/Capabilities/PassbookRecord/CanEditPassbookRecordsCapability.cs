/*
 * Defines the edit capability for passbook records on top of the view capability. The base
 * constructor runs first; this constructor then replaces the ID and adds the write actions and
 * edit views to the same inherited permissions builder. Holders therefore also get whatever the
 * view capability grants.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.ClassifiedWorkers.Controllers;
using QualaNor.Modules.ClassifiedWorkers.Resources;

namespace QualaNor.Modules.ClassifiedWorkers.Authorization.Capabilities.PassbookRecord
{
	[JSViewModel]
	public class CanEditPassbookRecordsCapability : CanViewPassbookRecordsCapability
	{
		public CanEditPassbookRecordsCapability() : base()
		{
			// The fixed GUID overwrites the ID set by the base constructor, so this capability
			// keeps an identity separate from its parent.
			base.ID = new Guid("34462EED-6B4F-455D-9FE8-6CF830832533");
			permissionsBuilder
            .AddActionPermission<PassbookRecordsController>(nameof(PassbookRecordsController.Save))
            .AddActionPermission<PassbookRecordsController>(nameof(PassbookRecordsController.Remove))
            .AddActionPermission<PassbookRecordsController>(nameof(PassbookRecordsController.SendOut))
            .AddActionPermission<PassbookRecordsController>(nameof(PassbookRecordsController.Receive))
            .AddActionPermission<PassbookRecordsController>(nameof(PassbookRecordsController.Validate))
            .AddViewPermission("/DcsCompatibility/Views/Shared/UserWizardTemplates/PageTemplates/PassbookPage.cshtml")
            .AddViewPermission("/ClassifiedWorkers/Views/PassbookRecord/Edit.cshtml");
		}
		public override string DisplayName => LocalizedText.CanEditPassbookRecordsCapability_DisplayName;
		public override string Description => LocalizedText.CanEditPassbookRecordsCapability_Description;
	}
}
