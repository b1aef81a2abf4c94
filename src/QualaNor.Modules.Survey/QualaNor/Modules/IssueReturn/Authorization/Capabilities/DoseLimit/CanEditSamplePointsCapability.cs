using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Modules.Survey.Controllers;
using QualaNor.Modules.Survey.Resources;
using System;

namespace QualaNor.Modules.IssueReturn.Authorization.Capabilities.DoseLimit
{
    /// <summary>
    /// A capability that allows a subject to edit Survey Module sample points
    /// </summary>
    [JSViewModel]
    public class CanEditSamplePointsCapability : CanViewSamplePointsCapability
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CanEditSamplePointsCapability() : base()
        {
            // This ID has to stay stable and distinct from the one its base class sets. Reusing
            // that value would make the two capabilities indistinguishable.
            ID = new Guid("EBB3927B-FB34-4C2B-9F43-E9EA4919ADB6");

            // These grants are added to the view rights inherited from
            // CanViewSamplePointsCapability, whose constructor runs first. Action names are plain
            // strings, so they have to match the controller methods exactly.
            permissionsBuilder
                .AddActionPermission<SamplePointsController>("Remove")
                .AddActionPermission<SamplePointsController>("CompleteSamplePoint")
                .AddActionPermission<GpsSamplePointsController>("Save")
                .AddActionPermission<GpsSamplePointsController>("Remove")
                .AddActionPermission<SpatialSamplePointsController>("Save")
                .AddActionPermission<SpatialSamplePointsController>("Remove")
                .AddActionPermission<GpsSamplePointsController>("SaveMeasurement");
        }

        /// <summary>
        /// The name that will appear in the GUI
        /// </summary>
        public override string DisplayName => LocalizedText.CanEditSamplePointsCapability_DisplayName;
        
        /// <summary>
        /// The description of the capability
        /// </summary>
        public override string Description => LocalizedText.CanEditSamplePointsCapability_Description;
    }
}
