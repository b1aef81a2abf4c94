/*
 * Declares the capability that adds the three pan-tilt-zoom actions of LiveFeedsController on top
 * of live-feed editing. The base constructors run first, so permissionsBuilder already holds the
 * view and edit permissions when these are added.
 */
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Video.Authorization.Capabilities.LiveFeed;
using QualaNor.Modules.Video.Controllers;
using QualaNor.Modules.Video.Resources;
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Video.Authorization.Capabilities;

[JSViewModel]
public class CanEditPtzCapability : CanEditVideoLiveFeedCapability
{
    public CanEditPtzCapability()
    {
        // This overwrites the IDs set by both base constructors, so this capability ends up with
        // its own fixed Guid.
        ID = new Guid("16b2e791-6d31-4ff5-8efa-3929638c3d30");

        permissionsBuilder.AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.PtzMove));
        permissionsBuilder.AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.PtzStop));
        permissionsBuilder.AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.PtzMicroAdjustment));
    }

    public override string DisplayName => LocalizedText.CanEditPtzCapability_DisplayName;
    public override string Description => LocalizedText.CanEditPtzCapability_Description;
}
