/*
 * Defines an administrator capability as a subclass of CanViewCapability, built entirely in its
 * constructor. The constructor first gives the capability a fixed Guid identity. It then makes one
 * long fluent call chain on the inherited PermissionsBuilder, registering controller actions by
 * controller type and action name, read permissions for the access-token controller, and Razor
 * view paths. Finally a nested loop adds the same four import action names to each of twelve API
 * controller types, which is 48 further registrations. The display name and description are read
 * from the LocalizedText resource class whenever they are accessed.
 */
using System;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Enterprise.Controllers;
using QualaNor.Modules.Sync.Controllers;
using QualaNor.Modules.MeltaVio.Controllers;
using QualaNor.Modules.Reporting.Controllers;
using QualaNor.Modules.SyncQueueing.Controllers;
using QualaNor.Modules.IssueReturn.Controllers;
using QualaNor.Mvc.Controllers;
using QualaNor.Mvc.Controllers.api;
using QualaNor.Mvc.Resources;
using Sylenix.CS.Attributes;

namespace QualaNor.Mvc.Authorization.Capabilities
{
	/// <summary>
	/// A capability type carrying the JSViewModel attribute from Sylenix.CS.Attributes. It reuses
	/// everything CanViewCapability supplies (the ID property, PermissionsBuilder and the
	/// overridable DisplayName and Description) and adds its own identity and permission set. A
	/// maintainer granting or withdrawing an admin-only action or view edits the constructor below.
	/// No other member holds state.
	/// </summary>
	[JSViewModel]
	public class AdminCapability : CanViewCapability
	{
		/// <summary>
		/// Every permission is registered here, so an instance is fully configured as soon as it is
		/// constructed, and no later call is needed. The base CanViewCapability constructor runs
		/// before this body. Anything it registers on PermissionsBuilder is therefore already
		/// present when the additions below are made. The ID assignment and the fluent chain do not
		/// depend on each other.
		/// </summary>
		public AdminCapability() 
		{
            // The Guid is parsed from a literal rather than created with Guid.NewGuid(), so every
            // AdminCapability instance carries the same ID value across runs and processes.
            // Changing the literal makes new instances carry an ID that no longer equals the one
            // earlier instances had.
            ID = new Guid("2886E14E-F2C5-428D-A513-8DBB4D5B741A");

			// One statement, ended by the lone semicolon after the last AddViewPermission, because
			// each call returns an object that the next call is made on. Action entries pair a
			// controller type, which the compiler checks, with an action name string, which it
			// does not, so renaming a controller method needs a matching edit here.
			// AddReadPermissions<AccessTokensController>() is generic with no name, unlike the
			// named AccessTokensController calls after it. View paths are plain strings passed
			// exactly as written: some start with "~/" and others with "/", for example
			// "~/Views/Account/Login.cshtml" versus "/Views/DatabaseUpgrade/Index.cshtml".
			PermissionsBuilder // Action permissions
				.AddActionPermission<ChangeHistoryController>("Remove")
				.AddActionPermission<SyncOccurrencesController>("GetFilteredSyncOccurrences")
				.AddActionPermission<SyncOccurrencesController>("GetOne")
				.AddActionPermission<SyncOccurrencesController>("GetMany")
				.AddActionPermission<SyncFailuresController>("GetFilteredSyncFailures")
				.AddActionPermission<SyncFailuresController>("GetOverview")
				.AddActionPermission<SyncFailuresController>("GetMany")
				.AddActionPermission<SyncFailuresController>("GetOne")
				.AddActionPermission<SyncFailuresController>("Remove")
				.AddActionPermission<SyncClientsController>("GetFilteredSyncClients")
				.AddActionPermission<SyncClientsController>("CheckValidSyncHostUrl")
				.AddActionPermission<SyncClientsController>("LoginToSyncHost")
				.AddActionPermission<SyncClientsController>("SetSyncHostUrl")
				.AddActionPermission<SyncClientsController>("GetMany")
				.AddActionPermission<SyncClientsController>("GetOne")
				.AddActionPermission<SyncClientsController>("Remove")
				.AddActionPermission<SyncClientsController>("ScheduleFullSync")
				.AddActionPermission<SyncClientsController>("PauseSync")
				.AddActionPermission<SyncClientsController>("ResumeSync")
				.AddActionPermission<SyncClientsController>("DeleteClient")
				.AddActionPermission<SyncClientsController>("GetOption")
				.AddActionPermission<SyncClientsController>("GetOptions")
				.AddActionPermission<HostController>("Sync")
				.AddActionPermission<ClientController>("CreateRestorePoint")
				.AddActionPermission<ClientController>("DownloadRestorePoint")
				.AddActionPermission<ClientController>("InitiateSync")
				.AddActionPermission<ReportDefinitionsController>("GetFilteredLatestReports")
				.AddActionPermission<ReportDefinitionsController>("GetOne")
				.AddActionPermission<ReportDefinitionsController>("GetMany")
				.AddActionPermission<ReportDefinitionsController>("GetOption")
				.AddActionPermission<ReportDefinitionsController>("GetOptions")
				.AddActionPermission<ReportDefinitionsController>("Save")
				.AddActionPermission<ReportDefinitionsController>("Remove")
				.AddActionPermission<ReportDefinitionsController>("Duplicate")
				.AddActionPermission<ReportDefinitionsController>("Publish")
				.AddActionPermission<ReportDefinitionsController>("GetReporting")
                .AddActionPermission<ReportDefinitionsController>("UploadXml")
                .AddActionPermission<ReportGroupNamesController>("GetOption")
				.AddActionPermission<ReportGroupNamesController>("GetOptions")

				.AddActionPermission<ReportViewPathsController>("GetOption")
				.AddActionPermission<ReportViewPathsController>("GetOptions")
				.AddActionPermission<ReportDesignerController>("GetReportDesignerModel")
				.AddActionPermission<CustomReportDesignerController>("Invoke")
				.AddActionPermission<CustomReportDesignerController>("GetLocalization")
				.AddActionPermission<CustomWebDocumentViewerController>("Invoke")

				.AddActionPermission<MovePromptsController>("GetMovePrompts")
				.AddActionPermission<MovePromptsController>("GetMany")
				.AddActionPermission<MovePromptsController>("GetOne")
				.AddActionPermission<MovePromptsController>("Remove")
				.AddActionPermission<InstrumentMoveRecordsController>("Save")
				.AddActionPermission<InstrumentMoveRecordsController>("Remove")

				.AddActionPermission<EventsController>("GetEventMeasurements")
				.AddActionPermission<EventsController>("Remove")
				.AddActionPermission<EventsController>("GetEvents")
				.AddActionPermission<EventsController>("Acknowledge")

				.AddActionPermission<DocumentationController>("GetTypeInfo")
				.AddActionPermission<DocumentationController>("GetImportModelInfo")
				.AddActionPermission<DocumentationController>("GetAllImportModelInfos")

				.AddActionPermission<DbEntityCommentsController>("Remove")

				.AddActionPermission<DbEntityTagsController>("GetMany")
				.AddActionPermission<DbEntityTagsController>("GetOne")
				.AddActionPermission<DbEntityTagsController>("Remove")

				.AddActionPermission<AddressesController>("GetMany")
				.AddActionPermission<AddressesController>("GetOne")
				.AddActionPermission<AddressesController>("Remove")

				// AccountController
				.AddActionPermission<AccountController>("Token")
				.AddActionPermission<AccountController>("GenerateAccessToken")
				.AddActionPermission<AccountController>("ResetAdminAccount")
				.AddActionPermission<AccountController>("ResetAdminAccount")
				.AddActionPermission<AccountController>("Logout")
				.AddActionPermission<AccountController>("ChangePassword")
				.AddActionPermission<AccountController>("GenerateSyncAccessToken")				

				// The system's logs (the log view below) and its access tokens
				.AddActionPermission<LogsController>("GetLogs")
				.AddActionPermission<LogsController>("DownloadLogs")
				.AddReadPermissions<AccessTokensController>()
				.AddActionPermission<AccessTokensController>("GetFilteredAccessTokens")
				.AddActionPermission<AccessTokensController>("Save")
				.AddActionPermission<AccessTokensController>("GenerateAccessToken")
				.AddActionPermission<AccessTokensController>("Remove")
				.AddActionPermission<CompaniesController>("GetOptions")

				.AddActionPermission<DatabaseUpgradeController>("Index")
				.AddActionPermission<DatabaseUpgradeController>("Script")
				.AddActionPermission<DatabaseUpgradeController>("Download")

				.AddActionPermission<ErrorController>("Index")
		
				.AddActionPermission<SyncOccurrencesController>("Remove")

				.AddActionPermission<SensorResultsController>("Edit")
				.AddActionPermission<SensorResultAmendmentController>("GetOne")
				.AddActionPermission<SensorResultAmendmentController>("GetFilteredSensorResultAmendments")

				.AddActionPermission<ViewSettingsController>("GetOne")
				.AddActionPermission<RadioactiveSourcesController>("GetOverview")

				.AddActionPermission<CustomAssetsController>("GetOverview")

				.AddActionPermission<SensorsController>("GetOverview")
				.AddActionPermission<AssetsController>("GetOverview")
                .AddActionPermission<TagsController>("GetOptions")
                .AddActionPermission<TagsController>("GetOption")
                .AddActionPermission<TagsController>("GetOne")
                .AddActionPermission<TagsController>("Remove")
 				.AddActionPermission<SensorReadersController>("GetSensorReaderId")

			    .AddActionPermission<DbFileEntitiesController>("Download")
			    .AddActionPermission<DbFileEntitiesController>("Get")
			    .AddActionPermission<DbFileEntitiesController>("GetContent")

				// ModulesController
				.AddActionPermission<ModulesController>("Save")
				.AddActionPermission<ModulesController>("Remove")
				
				// EndpointsController
				.AddActionPermission<EndpointsController>("Save")
				.AddActionPermission<EndpointsController>("Remove")
				
				// CertificatesController
				.AddActionPermission<CertificatesController>("UploadCertificate")
				.AddActionPermission<CertificatesController>("GetOptions")
				.AddActionPermission<CertificatesController>("GetOption")
				
				// CapabilitiesController
				.AddActionPermission<CapabilitiesController>("GetOptions")
				.AddActionPermission<CapabilitiesController>("GetOption")
				.AddActionPermission<CapabilitiesController>("Remove")
				.AddActionPermission<CapabilitiesController>("GetOne")
				.AddActionPermission<CapabilitiesController>("GetMany")
				
				.AddActionPermission<RouteManifestController>("Get")

				// SyncEntryFailure
				.AddActionPermission<SyncEntryFailuresController>("GetFilteredSyncEntryFailures")
				.AddActionPermission<SyncEntryFailuresController>("GetOne")
				.AddActionPermission<SyncEntryFailuresController>("Remove")
				.AddActionPermission<SyncEntryFailuresController>("GetMany")
				.AddActionPermission<SyncEntryFailuresController>("GetEntityTypeOptions")
				.AddActionPermission<SyncEntryFailuresController>("GetEntityTypeOption")
				.AddActionPermission<SyncEntryFailuresController>("GetExceptionTypeOptions")
				.AddActionPermission<SyncEntryFailuresController>("GetExceptionTypeOption")
				.AddActionPermission<SyncEntryFailuresController>("GetOverview")

				// SyncHostChangeHistory
				.AddActionPermission<SyncHostChangeHistoryController>("GetFilteredHostChangeEntries")
				.AddActionPermission<SyncHostChangeHistoryController>("Remove")
				.AddActionPermission<SyncHostChangeHistoryController>("GetOne")
				.AddActionPermission<SyncHostChangeHistoryController>("GetMany")


				// SyncClientOutboundQueue
				.AddActionPermission<SyncClientOutboundQueueController>("GetFilteredOutboundClientChangeEntries")
				.AddActionPermission<SyncClientOutboundQueueController>("GetFilteredGroupedOutboundClientChangeEntries")
				.AddActionPermission<SyncClientOutboundQueueController>("Remove")
				.AddActionPermission<SyncClientOutboundQueueController>("GetOne")
				.AddActionPermission<SyncClientOutboundQueueController>("GetMany")

				.AddViewPermission("/SyncQueueing/Views/SyncClientOutboundQueue/Index.cshtml")
				.AddViewPermission("/SyncQueueing/Views/Shared/DisplayTemplates/FilterTemplates/SyncClientOutboundQueueIndexFilter.cshtml")
				.AddViewPermission("/SyncQueueing/Views/Shared/DisplayTemplates/Paginators/SyncClientOutboundQueuePaginator.cshtml")

				.AddViewPermission("/SyncQueueing/Views/SyncClientOutboundQueue/GroupIndex.cshtml")
				.AddViewPermission("/SyncQueueing/Views/Shared/DisplayTemplates/FilterTemplates/SyncClientOutboundQueueGroupIndexFilter.cshtml")
				.AddViewPermission("/SyncQueueing/Views/Shared/DisplayTemplates/Paginators/SyncClientOutboundQueueGroupPaginator.cshtml")

				.AddViewPermission("/SyncQueueing/Views/SyncHostChangeHistory/Index.cshtml")

				.AddViewPermission("/SyncQueueing/Views/SyncEntryFailure/Overview.cshtml")
				.AddViewPermission("/SyncQueueing/Views/SyncEntryFailure/Index.cshtml")

				// Account
				.AddViewPermission("~/Views/Account/Login.cshtml")
				.AddViewPermission("~/Views/Account/ResetAdminAccount.cshtml")
				.AddViewPermission("~/Views/Account/ResetPassword.cshtml")

				.AddViewPermission("/Views/DatabaseUpgrade/Index.cshtml")
				.AddViewPermission("/Views/DatabaseUpgrade/Script.cshtml")
				.AddViewPermission("/Views/DatabaseUpgrade/_Layout.cshtml")
				.AddViewPermission("/Views/DatabaseUpgrade/_ViewImports.cshtml")

				// Documentation
				.AddViewPermission("~/Views/Documentation/Api.cshtml")
				.AddViewPermission("~/Views/Documentation/ImportApi.cshtml")
				.AddViewPermission("~/Views/Documentation/ImportsApi.cshtml")
				.AddViewPermission("~/Views/Documentation/Templates/DocumentationTemplates.cshtml")
				.AddViewPermission("~/Sync/Views/Shared/DisplayTemplates/SyncHostConnectionState.cshtml")
				.AddViewPermission("~/Views/Documentation/Templates/ImportTemplates.cshtml")

				// EventTrigger
				.AddViewPermission("~/Views/EventTrigger/EmailTemplate.cshtml")

				// Events
				.AddViewPermission("~/Views/Event/EventTemplates.cshtml")

				// Log
				.AddViewPermission("~/Views/Log/Client.cshtml")

				// Enterprise
				.AddViewPermission("/Enterprise/Views/Endpoint/Security.cshtml")
				.AddViewPermission("/Enterprise/Views/Module/Add.cshtml")
				.AddViewPermission("/Enterprise/Views/Shared/EnterpriseHeader.cshtml")
				.AddViewPermission("/Enterprise/Views/Shared/EnterpriseTemplates.cshtml")
				.AddViewPermission("/Enterprise/Views/Shared/ReplayLogsPopupTemplate.cshtml")
				.AddViewPermission("/Enterprise/Views/_ViewImports.cshtml")
				
				// Reporting
				.AddViewPermission("/Reporting/Views/Home/Edit.cshtml")
				.AddViewPermission("/Reporting/Views/Shared/ReportingDefinitionHeader.cshtml")

				// IssueReturn
				.AddViewPermission("/IssueReturn/Views/Shared/DisplayTemplates/ModalWizardTemplates.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/IssueDialog.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/ReturnDialog.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/IssuePageTemplates/ConfirmIssue.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/ReturnPageTemplates/ConfirmReturn.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/ReturnPageTemplates/ReturnCheckConfirmation.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/ReturnPageTemplates/GroupedReturnPrompt.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/ReturnPageTemplates/ReturnSuccess.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/ReturnPageTemplates/ReturnFailed.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/IssuePageTemplates/IssueFailed.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/IssuePageTemplates/IssueSuccess.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/IssuePageTemplates/IssuePrompt.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/IssuePageTemplates/GroupedIssuePrompt.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/IssuePageTemplates/SelectActivity.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/IssuePageTemplates/SelectAsset.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/ReturnPageTemplates/SelectIssueReturnRecord.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/IssuePageTemplates/SelectUser.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnDialogTemplates/IssuePageTemplates/SelectZone.cshtml")
				.AddViewPermission("/IssueReturn/Views/Shared/IssueReturnHeader.cshtml")
				.AddViewPermission("/IssueReturn/Views/Templates/DateTime.cshtml")
				.AddViewPermission("/IssueReturn/Views/_ViewImports.cshtml")
				.AddViewPermission("/IssueReturn/Views/_ViewStart.cshtml")

				// IssueReturn.DoseAssessment
				.AddViewPermission("/IssueReturn.DoseAssessment/Views/Shared/DoseAssessmentHeader.cshtml")
				.AddViewPermission("/IssueReturn.DoseAssessment/Views/_ViewImports.cshtml")
				.AddViewPermission("/IssueReturn.DoseAssessment/Views/_ViewStart.cshtml")

				// IssueReturn.Enterprise
				.AddViewPermission("/IssueReturn.Enterprise/Views/Shared/IssueReturnEnterpriseHeader.cshtml")
				.AddViewPermission("/IssueReturn.Enterprise/Views/UserQualification/Edit.cshtml")
				.AddViewPermission("/IssueReturn.Enterprise/Views/UserQualification/Index.cshtml")
				.AddViewPermission("/IssueReturn.Enterprise/Views/_ViewImports.cshtml")
				.AddViewPermission("/IssueReturn.Enterprise/Views/_ViewStart.cshtml")
				// DcsCompatibility
				.AddViewPermission("/DcsCompatibility/Views/Shared/DcsCompatibilityHeader.cshtml")

				// Map
				.AddViewPermission("/Map/Views/Home/Index.cshtml")
				.AddViewPermission("/Map/Views/Shared/MapHeader.cshtml")
				.AddViewPermission("/Map/Views/Shared/AddSamplePointRequestTemplate.cshtml")
				.AddViewPermission("/Map/Views/_ViewImports.cshtml")
				.AddViewPermission("/Map/Views/_ViewStart.cshtml")

				// Simulation
				.AddViewPermission("/Simulation/Views/Shared/SimulationHeader.cshtml")

				// DataGrid
				.AddViewPermission("/DataGrid/Views/Shared/DataGridHeader.cshtml")

				// MeltaVio
				.AddViewPermission("/MeltaVio/Views/BatchMoveRecord/ProgressSheet.cshtml")
				.AddViewPermission("/MeltaVio/Views/Shared/MeltaVioHeader.cshtml")
				.AddViewPermission("/MeltaVio/Views/_ViewImports.cshtml")
				.AddViewPermission("/MeltaVio/Views/_ViewStart.cshtml")
				
				// Reporting
				.AddViewPermission("/Reporting/Views/Home/Index.cshtml")
				.AddViewPermission("/Reporting/Views/Home/View.cshtml")
				.AddViewPermission("/Reporting/Views/Home/Design.cshtml")
				.AddViewPermission("/Reporting/Views/Shared/ReportingHeader.cshtml")
				.AddViewPermission("/Reporting/Views/_ViewImports.cshtml")
				.AddViewPermission("/Reporting/Views/_ViewStart.cshtml")

				// Session
				.AddViewPermission("/Session/Views/_ViewImports.cshtml")
				.AddViewPermission("/Session/Views/_ViewStart.cshtml")

				// SyncQueueing
				.AddViewPermission("/SyncQueueing/Views/Shared/SyncQueueingHeader.cshtml")

				// Sync
				.AddViewPermission("/Sync/Views/SyncConfiguration/Edit.cshtml")
				.AddViewPermission("/Sync/Views/SyncConfiguration/SyncOfflineConfirmationDialogTemplate.cshtml")
				.AddViewPermission("/Sync/Views/SyncConfiguration/Index.cshtml")
				
				// MeltaVio
				.AddViewPermission("/MeltaVio/Views/LabelPrinter/Edit.cshtml")
				.AddViewPermission("/MeltaVio/Views/LabelPrinter/Index.cshtml")

				// RoutineTesting
				.AddViewPermission("/RoutineTesting/Views/_ViewImports.cshtml")

				// Sync
				.AddViewPermission("/Sync/Views/_ViewImports.cshtml")
				.AddViewPermission("/Sync/Views/Shared/SyncHeader.cshtml")

				// ClassifiedWorkers
				.AddViewPermission("/ClassifiedWorkers/Views/_ViewImports.cshtml")
				.AddViewPermission("/ClassifiedWorkers/Views/Shared/ClassifiedWorkersHeader.cshtml")

				.AddViewPermission("/Views/Shared/DisplayTemplates/SensorSettingsTemplate.cshtml")
				
				// TldDose
				.AddViewPermission("/TldDose/Views/Shared/TldDoseHeader.cshtml")

				// Video
				.AddViewPermission("/Video/Views/_ViewImports.cshtml")

			;

			// The import APIs (api/*/Import...), which the import documentation above describes.
			foreach (var importController in new[] { typeof(ActivityIssueReturnPromptApiController), typeof(BetaGammaActivityApiController), typeof(BetaGammaIssueReturnApiController),
				typeof(CompanyApiController), typeof(DepartmentApiController), typeof(DoseLimitApiController), typeof(NeutronActivityApiController), typeof(NeutronIssueReturnApiController),
				typeof(QualificationTypeApiController), typeof(SensorApiController), typeof(UserApiController), typeof(UserQualificationApiController) })
				foreach (var action in new[] { "DownloadCsvTemplate", "ImportFromCsv", "Import", "ImportFromJson" })
					PermissionsBuilder.AddActionPermission(importController, action);
        }

        /// <summary>
        /// Expression-bodied override, so nothing is cached. Each read goes back to
        /// LocalizedText.AdminCapability_DisplayName and returns whatever that member yields at
        /// that moment.
        /// </summary>
        public override string DisplayName => LocalizedText.AdminCapability_DisplayName;
		/// <summary>
		/// Same pattern as DisplayName: each read is forwarded to
		/// LocalizedText.AdminCapability_Description rather than stored. Editing the resource entry
		/// changes the text without touching this class.
		/// </summary>
		public override string Description => LocalizedText.AdminCapability_Description;
    }
}
