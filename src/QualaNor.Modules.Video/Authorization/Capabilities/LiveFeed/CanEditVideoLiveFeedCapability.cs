/*
 * Declares the live-feed edit capability: everything the view capability grants, plus changing and
 * deleting feeds and opening the edit view. It is also the base of CanEditPtzCapability.
 */
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Video.Controllers;
using QualaNor.Modules.Video.Resources;
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Video.Authorization.Capabilities.LiveFeed;

[JSViewModel]
public class CanEditVideoLiveFeedCapability : CanViewVideoLiveFeedCapability
{
    public CanEditVideoLiveFeedCapability()
    {
        // This replaces the ID set by CanViewVideoLiveFeedCapability. Keep each Guid fixed,
        // because it is the only thing that tells the capabilities apart.
        ID = new Guid("d173d3cc-a9f8-48b2-acd2-845725403071");

        // These permissions are added after the view permissions, because the base constructor
        // runs first. They cover changes to feeds and removal of feed statuses.
        this.permissionsBuilder
            .AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.GetRtspEndpoint))
            .AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.Remove))
            .AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.Save))
            .AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.Toggle))
            .AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.Delete))
            .AddActionPermission<LiveFeedStatusesController>(nameof(LiveFeedStatusesController.Remove))
            .AddViewPermission("/Video/Views/LiveFeed/Edit.cshtml");
    }

    public override string DisplayName => LocalizedText.CanEditVideoLiveFeedCapability_DisplayName;
    public override string Description => LocalizedText.CanEditVideoLiveFeedCapability_Description;
};
