/*
 * Defines a capability that grants the report subscription actions of
 * ReportSubscriptionsController and the subscription index view. It has a fixed GUID and localized
 * display texts.
 */
using System;
using System.Collections.Generic;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Authentication.Capabilities.Attributes;
using QualaNor.Modules.Reporting.Controllers;
using QualaNor.Modules.Reporting.Resources;

namespace QualaNor.Modules.Reporting.Authorization.Capabilities.Home
{
    [JSViewModel]
    [FixedRole("0ac5e5a3-991a-44de-bc12-911f5a6622d2")]    
    public class CanSubscribeReportsCapability : CanViewCapability
    {
        /// <summary>
        /// The base CanViewCapability constructor runs before this body; this body then sets the ID
        /// and appends permissions in one fluent chain, where each AddActionPermission call returns
        /// an object that accepts the next call.
        /// </summary>
        public CanSubscribeReportsCapability()
        {
            this.ID = new Guid("107795c9-b8a6-4602-85df-95291383c7a2");

            AddActionPermission<ReportSubscriptionsController>(nameof(ReportSubscriptionsController.Subscribe))
            .AddActionPermission<ReportSubscriptionsController>(nameof(ReportSubscriptionsController.Remove))
            .AddActionPermission<ReportSubscriptionsController>(nameof(ReportSubscriptionsController.GetOne))
            .AddActionPermission<ReportSubscriptionsController>(nameof(ReportSubscriptionsController.GetMany))
            .AddActionPermission<ReportSubscriptionsController>(nameof(ReportSubscriptionsController.GetFilteredReportSubscriptions))
            .AddViewPermission("/Reporting/Views/ReportSubscription/Index.cshtml");
        }

        /// <summary>
        /// Expression-bodied, so the localized string is looked up on every read rather than
        /// stored.
        /// </summary>
        public override string DisplayName => LocalizedText.CanSubscribeReportsCapability_DisplayName;
        public override string Description => LocalizedText.CanSubscribeReportsCapability_Description;
    }
}
