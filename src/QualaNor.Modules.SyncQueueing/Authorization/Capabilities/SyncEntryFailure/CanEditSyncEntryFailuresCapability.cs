/*
 * Capability that extends the view capability with retry rights. It grants the Retry and RetryMany
 * actions and their dialog views on top of the inherited view permissions. The DisplayName and
 * Description come from localized resources.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.SyncQueueing.Resources;

namespace QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncEntryFailure;

[JSViewModel]
public class CanEditSyncEntryFailuresCapability : CanViewSyncEntryFailuresCapability
{
    public CanEditSyncEntryFailuresCapability()
    {
        // A fixed GUID gives every instance of this capability the same identity.
        ID = new Guid("2A5D10CE-AF67-41E4-B437-DC3A94BBA813");

        permissionsBuilder
            .AddActionPermission("/SyncEntryFailures/Retry")
            .AddActionPermission("/SyncEntryFailures/RetryMany")
            .AddViewPermission("/SyncQueueing/Views/SyncEntryFailure/DialogPopups/RetryDialog.cshtml")
            .AddViewPermission("/SyncQueueing/Views/SyncEntryFailure/DialogPopups/RetryManyDialog.cshtml");
    }

    public override string DisplayName => LocalizedText.CanEditSyncFailuresCapability_DisplayName;

    public override string Description => LocalizedText.CanEditSyncFailuresCapability_Description;
}
