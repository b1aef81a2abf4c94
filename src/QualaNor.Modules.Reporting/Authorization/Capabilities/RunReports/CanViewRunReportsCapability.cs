/*
 * Defines the capability for the run-reports area under a fixed GUID with localized texts. It
 * grants the report-definition reading actions, the published-report filter, the viewer and
 * designer invoke actions, and the run-reports index page. Unlike the home view capability, it
 * lists GetFilteredPublishedReports instead of GetFilteredLatestReports and does not include
 * DownloadXml.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Authentication.Capabilities.Attributes;
using QualaNor.Modules.Reporting.Controllers;
using QualaNor.Modules.Reporting.Resources;
using System;

namespace QualaNor.Modules.Reporting.Authorization.Capabilities.RunReports
{
    [JSViewModel]
    public class CanViewRunReportsCapability : CanViewCapability
    {
        /// <summary>
        /// The CanViewCapability base constructor runs before this body, so the permissions below
        /// are added on top of whatever it sets up, and ID is assigned here after it.
        /// </summary>
        public CanViewRunReportsCapability()
        {
            this.ID = new Guid("4E06A197-D3A9-4725-B052-EA7A7E42F53F");

            AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.Invoke))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetLocalization))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetMany))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetOne))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetReporting))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetFilteredPublishedReports))
                .AddActionPermission<CustomReportDesignerController>(nameof(CustomReportDesignerController.Invoke))
                .AddActionPermission<CustomWebDocumentViewerController>(nameof(CustomWebDocumentViewerController.Invoke))
                .AddViewPermission("/Reporting/Views/RunReports/Index.cshtml")
                ;
        }

        /// <summary>
        /// Evaluated on each read.
        /// </summary>
        public override string DisplayName => LocalizedText.CanViewRunReportsCapability_DisplayName;
        public override string Description => LocalizedText.CanViewRunReportsCapability_Description;
    }
}
