/*
 * Defines a capability that lets a subject view sample point requests. Its constructor gives it a
 * fixed identifier, then grants permissions through the permissionsBuilder that comes from the
 * CanViewCapability base class. Those permissions are the GetMany and GetOne actions on four
 * request controllers, one filtered query, and three Razor views. The display name and description
 * come from localized resources.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Survey.Controllers;
using QualaNor.Modules.Survey.Resources;
using System;

namespace QualaNor.Modules.IssueReturn.Authorization.Capabilities.DoseLimit
{
    /// <summary>
    /// A capability that allows a subject to view sample point requests
    /// </summary>
    [JSViewModel]
    public class CanViewSamplePointRequestsCapability : CanViewCapability
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CanViewSamplePointRequestsCapability() : base()
        {
            // A fixed literal, so every instance of this capability carries the same identifier.
            ID = new Guid("CDC2BBD5-AD95-45E5-917F-4F1DA3C40F8F");

            // Each call returns the builder, so the calls chain. The filtered query and the three
            // view paths are granted together with the controller reads, in one chain.
            permissionsBuilder
                .AddActionPermission<SamplePointRequestsController>("GetMany")
                .AddActionPermission<SamplePointRequestsController>("GetOne")
                .AddActionPermission<GpsSamplePointRequestsController>("GetMany")
                .AddActionPermission<GpsSamplePointRequestsController>("GetOne")
                .AddActionPermission<ReferenceSamplePointRequestsController>("GetMany")
                .AddActionPermission<ReferenceSamplePointRequestsController>("GetOne")
                .AddActionPermission<SpatialSamplePointRequestsController>("GetMany")
                .AddActionPermission<SpatialSamplePointRequestsController>("GetOne")
                .AddActionPermission<SamplePointRequestsController>("GetFilteredSamplePointRequests")

                .AddViewPermission("/Survey/Views/SamplePointRequest/Index.cshtml")
                .AddViewPermission("/Survey/Views/Shared/SurveyHeader.cshtml")
                .AddViewPermission("/Survey/Views/Shared/SurveyTemplates.cshtml");
        }

        /// <summary>
        /// The name that will appear in the GUI
        /// </summary>
        public override string DisplayName => LocalizedText.CanViewSamplePointRequestsCapability_DisplayName;

        /// <summary>
        /// The description of the capability
        /// </summary>
        public override string Description => LocalizedText.CanViewSamplePointRequestsCapability_Description;
    }
}
