/*
 * Defines a read-only capability for sample points. A fixed ID identifies it, and the inherited
 * permissions builder lists the controller actions and Razor views it unlocks. Its display name
 * and description come from the module's localized resources. It adds no checks of its own, so
 * whatever the capability base does with the built permissions decides access.
 */
namespace QualaNor.Modules.IssueReturn.Authorization.Capabilities.DoseLimit
{
    using System;
    using QualaNor.Core.Authentication;
    using QualaNor.Modules.Survey.Controllers;
    using QualaNor.Core.Authentication.Capabilities.Abstractions;
    using QualaNor.Modules.Survey.Resources;
    using Sylenix.CS.Attributes;

    [JSViewModel]
    public class CanViewSamplePointsCapability : CanViewCapability
    {
        public CanViewSamplePointsCapability()
        {
            // The same literal ID is used for every instance, so all instances of this class refer
            // to one capability. Changing the ID would turn it into a different capability.
            ID = new Guid("399C326C-1F1A-4BDC-BC43-E6CCA50E3D76");

            // Grants read access to the generic, spatial and GPS sample point endpoints plus the
            // views they render. Completing a sample point changes it, so CompleteSamplePoint is
            // granted by CanEditSamplePointsCapability instead.
            permissionsBuilder
                .AddActionPermission<SamplePointsController>(nameof(SamplePointsController.GetMany))
                .AddActionPermission<SamplePointsController>(nameof(SamplePointsController.GetOne))
                .AddActionPermission<SpatialSamplePointsController>(nameof(SpatialSamplePointsController.GetMany))
                .AddActionPermission<SpatialSamplePointsController>(nameof(SpatialSamplePointsController.GetOne))
                .AddActionPermission<GpsSamplePointsController>(nameof(GpsSamplePointsController.GetMany))
                .AddActionPermission<GpsSamplePointsController>(nameof(GpsSamplePointsController.GetOne))
                .AddActionPermission<SamplePointsController>(nameof(SamplePointsController.GetFilteredSamplePoints))
                .AddActionPermission<SamplePointsController>(nameof(SamplePointsController.GetMeasurement))
                .AddViewPermission("/Survey/Views/SamplePoint/Index.cshtml")
                .AddViewPermission("/Survey/Views/SamplePoint/Overview.cshtml")
                .AddViewPermission("/Survey/Views/Shared/SurveyHeader.cshtml")
                .AddViewPermission("/Survey/Views/Shared/SurveyTemplates.cshtml")
                .AddViewPermission("/Survey/Views/Shared/DisplayTemplates/FilterTemplates/SamplePointIndexFilter.cshtml")
                ;
        }

        /// <summary>
        /// Expression-bodied, so the resource text is read each time the property is accessed
        /// rather than stored once.
        /// </summary>
        public override string DisplayName => LocalizedText.CanViewSamplePointsCapability_DisplayName;

        public override string Description => LocalizedText.CanViewSamplePointsCapability_Description;
    }
}
