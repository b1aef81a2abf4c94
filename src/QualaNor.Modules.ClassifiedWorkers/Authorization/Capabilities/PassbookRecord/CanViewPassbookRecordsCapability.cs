/*
 * Defines the capability to view passbook records as a CanViewCapability with a fixed ID. Its
 * constructor fills the inherited permissionsBuilder with the controller actions, user-option
 * endpoints and Razor views that the passbook pages need.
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
	public class CanViewPassbookRecordsCapability : CanViewCapability
	{
		/// <summary>
		/// The nameof entries are checked by the compiler. GetOption, the /Users actions and the
		/// view paths are plain strings and must be kept in step with their targets by hand.
		/// </summary>
		public CanViewPassbookRecordsCapability() : base()
		{
			// Fixed in code, so every instance carries the same ID, and changing the literal
			// yields a different capability.
			base.ID = new Guid("5B0E7C2D-91A4-4E3B-8F66-2C7D1A9E4B38");
			// Grants the list, filter, detail and option actions, plus the user options the index and
			// filter views use.
			permissionsBuilder
            .AddActionPermission<PassbookRecordsController>(nameof(PassbookRecordsController.GetMany))
            .AddActionPermission<PassbookRecordsController>(nameof(PassbookRecordsController.GetOne))
            .AddActionPermission<PassbookRecordsController>(nameof(PassbookRecordsController.GetFilteredPassbookRecords))
            .AddActionPermission<PassbookRecordsController>(nameof(PassbookRecordsController.GetCalculatedHp10DoseOut))
            .AddActionPermission<PassbookRecordsController>(nameof(PassbookRecordsController.GetOptions))
            .AddActionPermission<PassbookRecordsController>("GetOption")
            .AddActionPermission("/Users/GetOptions")
            .AddActionPermission("/Users/GetOption")
            .AddViewPermission("/ClassifiedWorkers/Views/PassbookRecord/Index.cshtml")
            .AddViewPermission("/ClassifiedWorkers/Views/Shared/FilterTemplates/PassbookRecordIndexFilter.cshtml")
            .AddViewPermission("/ClassifiedWorkers/Views/Shared/PaginatorTemplates/PassbookRecordPaginator.cshtml");
		}
		public override string DisplayName => LocalizedText.CanViewPassbookRecordsCapability_DisplayName;
		public override string Description => LocalizedText.CanViewPassbookRecordsCapability_Description;
	}
}
