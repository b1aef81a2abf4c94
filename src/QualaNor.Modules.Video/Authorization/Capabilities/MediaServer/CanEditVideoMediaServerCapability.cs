/*
 * Declares the media-server edit capability: the view rights plus Save, Remove and the edit page.
 * Its constructor appends to the builder that the view capability has already filled.
 */
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Video.Controllers;
using QualaNor.Modules.Video.Resources;
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Video.Authorization.Capabilities.MediaServer;

[JSViewModel]
public class CanEditVideoMediaServerCapability : CanViewVideoMediaServerCapability
{
    public CanEditVideoMediaServerCapability()
    {
        // This replaces the ID set by CanViewVideoMediaServerCapability, so each capability keeps
        // its own fixed Guid.
        ID = new Guid("02cca5bc-a964-4f32-bdc4-5a286ca9f3df");

        // Save covers both creating and updating, because MediaServersController.Save inserts when
        // the ID is empty.
        this.permissionsBuilder.AddActionPermission<MediaServersController>(nameof(MediaServersController.Remove))
            .AddActionPermission<MediaServersController>(nameof(MediaServersController.Save))
            .AddViewPermission("/Video/Views/MediaServer/Edit.cshtml");
    }

    public override string DisplayName => LocalizedText.CanEditVideoMediaServerCapability_DisplayName;
    public override string Description => LocalizedText.CanEditVideoMediaServerCapability_Description;
}
