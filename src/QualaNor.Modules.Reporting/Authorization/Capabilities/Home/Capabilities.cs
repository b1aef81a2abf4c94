/*
 * Declares two capabilities for the reporting home area that form a hierarchy.
 * CanViewHomeCapability collects the report-definition reading actions, the viewer and designer
 * invoke actions, and the home index and view pages. CanEditHomeCapability inherits all of those
 * and adds editing, saving, publishing, duplicating, removal and option actions, plus the edit and
 * design pages. Because the edit class derives from the view class, constructing it runs the view
 * constructor first, so its permission set is the union of both chains.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Authentication.Capabilities.Attributes;
using QualaNor.Modules.Reporting.Controllers;
using QualaNor.Modules.Reporting.Resources;
using System;
using System.Collections.Generic;

namespace QualaNor.Modules.Reporting.Authorization.Capabilities.Home
{
    [JSViewModel]
    public class CanViewHomeCapability : CanViewCapability
    {
        /// <summary>
        /// Sets the GUID, then registers controller actions through nameof, so renaming an action
        /// breaks compilation instead of silently losing its permission entry.
        /// </summary>
        public CanViewHomeCapability()
        {
            this.ID = new Guid("D54AA956-E849-4D1B-9835-158ACE44C000");

            AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.Invoke))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetLocalization))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetMany))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetOne))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.DownloadXml))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetReporting))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetFilteredLatestReports))
                .AddActionPermission<CustomReportDesignerController>(nameof(CustomReportDesignerController.Invoke))
                .AddActionPermission<CustomWebDocumentViewerController>(nameof(CustomWebDocumentViewerController.Invoke))
                .AddViewPermission("/Reporting/Views/Home/Index.cshtml")
                .AddViewPermission("/Reporting/Views/Home/View.cshtml")
                ;
        }

        public override string DisplayName => LocalizedText.CanViewHomeCapability_DisplayName;
        public override string Description => LocalizedText.CanViewHomeCapability_Description;
    }

    [JSViewModel]
    public class CanEditHomeCapability : CanViewHomeCapability
    {
        /// <summary>
        /// When this body runs, the CanViewHomeCapability constructor has already set its own ID
        /// and added the view permissions. This body overwrites ID with the edit GUID, so an
        /// instance reports only the edit identity.
        /// </summary>
        public CanEditHomeCapability()
        {
            this.ID = new Guid( "E7491FE6-C8B3-4DEC-96B3-E88377AADA7E");

            // These actions add to, and do not replace, those registered by the base constructor,
            // so holders of the edit capability can also open and run reports.
            AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetReportDesignerModel))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.UploadXml))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetCurrentReport))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.Save))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.Publish))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.Duplicate))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.Remove))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetOption))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetOptions))
                .AddActionPermission<ReportDefinitionsController>(nameof(ReportDefinitionsController.GetReporting))
                .AddActionPermission<CustomReportDesignerController>(nameof(CustomReportDesignerController.Invoke))
                .AddActionPermission<ReportDesignerController>(nameof(ReportDesignerController.Invoke))
                .AddViewPermission("/Reporting/Views/Home/Edit.cshtml")
                .AddViewPermission("/Reporting/Views/Home/Design.cshtml")
                ;
        }

        /// <summary>
        /// Overrides the inherited view texts so that the edit capability shows its own localized
        /// name and description.
        /// </summary>
        public override string DisplayName => LocalizedText.CanEditHomeCapability_DisplayName;
        public override string Description => LocalizedText.CanEditHomeCapability_Description;
    }
}
