/*
 * Declares the read-only live-feed capability. It lists the query actions of LiveFeedsController
 * and LiveFeedStatusesController and the feed pages. Both edit capabilities derive from it, so
 * every permission here is also granted to editors and PTZ operators.
 */
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Video.Controllers;
using QualaNor.Modules.Video.Resources;
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Video.Authorization.Capabilities.LiveFeed;

[JSViewModel]
public class CanViewVideoLiveFeedCapability : CanViewCapability
{
    public CanViewVideoLiveFeedCapability()
    {
        // This Guid stays on instances of this class only. The derived constructors replace it
        // with their own.
        ID = new Guid("9cdbf839-0921-443c-bfed-716fd7e7d7cb");

        // MediaServersController.GetOne appears here, so a holder can read a single media server
        // without the media-server view capability. The shared VideoTemplates and VideoHeader
        // views are also granted by CanViewVideoMediaServerCapability, so either capability alone
        // gives access to them.
        this.permissionsBuilder
            .AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.GetOverview))
            .AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.GetFilteredLiveFeeds))
            .AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.GetOption))
            .AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.GetOptions))
            .AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.GetMany))
            .AddActionPermission<LiveFeedsController>(nameof(LiveFeedsController.GetOne))
            .AddActionPermission<LiveFeedStatusesController>(nameof(LiveFeedStatusesController.GetMany))
            .AddActionPermission<LiveFeedStatusesController>(nameof(LiveFeedStatusesController.GetOne))
            .AddActionPermission<MediaServersController>(nameof(MediaServersController.GetOne))
            .AddViewPermission("/Video/Views/LiveFeed/Index.cshtml")
            .AddViewPermission("/Video/Views/LiveFeed/Overview.cshtml")
            .AddViewPermission("/Video/Views/Shared/VideoTemplates.cshtml")
            .AddViewPermission("/Video/Views/Shared/VideoHeader.cshtml");
    }

    public override string DisplayName => LocalizedText.CanViewVideoLiveFeedCapability_DisplayName;
    public override string Description => LocalizedText.CanViewVideoLiveFeedCapability_Description;
}
