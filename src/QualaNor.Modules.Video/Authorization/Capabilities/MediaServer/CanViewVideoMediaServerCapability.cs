/*
 * Declares the read-only media-server capability. It grants the listing, option and fetch actions
 * of MediaServersController and the media-server index page. CanEditVideoMediaServerCapability
 * derives from it, so editors always hold these permissions too.
 */
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Video.Controllers;
using QualaNor.Modules.Video.Resources;
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Video.Authorization.Capabilities.MediaServer;

[JSViewModel]
public class CanViewVideoMediaServerCapability : CanViewCapability
{
    public CanViewVideoMediaServerCapability()
    {
        // Instances of the edit subclass replace this ID.
        ID = new Guid("f798b849-5643-4e78-b89e-39202bbee59d");

        // The first entry is GetFilteredMediaServers, the paged POST endpoint declared in
        // MediaServersController. The other entries are GetOption, GetOptions, GetMany and GetOne.
        // The shared video views are also granted by the live-feed view capability.
        this.permissionsBuilder.AddActionPermission<MediaServersController>(nameof(MediaServersController.GetFilteredMediaServers))
            .AddActionPermission<MediaServersController>(nameof(MediaServersController.GetOption))
            .AddActionPermission<MediaServersController>(nameof(MediaServersController.GetOptions))
            .AddActionPermission<MediaServersController>(nameof(MediaServersController.GetMany))
            .AddActionPermission<MediaServersController>(nameof(MediaServersController.GetOne))
            .AddViewPermission("/Video/Views/MediaServer/Index.cshtml")
            .AddViewPermission("/Video/Views/Shared/VideoTemplates.cshtml")
            .AddViewPermission("/Video/Views/Shared/VideoHeader.cshtml");
    }

    public override string DisplayName => LocalizedText.CanViewVideoMediaServerCapability_DisplayName;
    public override string Description => LocalizedText.CanViewVideoMediaServerCapability_Description;
}
