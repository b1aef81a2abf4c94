/*
 * Capability for viewing sync entry failures, based on CanViewCapability. It uses a fixed GUID and
 * localized name and description. The edit capability inherits from it.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.SyncQueueing.Resources;

namespace QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncEntryFailure;

[JSViewModel]
public class CanViewSyncEntryFailuresCapability : CanViewCapability
{
    public CanViewSyncEntryFailuresCapability()
    {
        ID = new Guid("D135A897-2081-4865-87FA-0BAB01AC8BAE");

        // Grants the failure index filter, the paginator and the failure and entity info display
        // templates, which together render the failure list.
        permissionsBuilder
            .AddViewPermission("/SyncQueueing/Views/Shared/DisplayTemplates/FilterTemplates/SyncEntryFailureIndexFilter.cshtml")
            .AddViewPermission("/SyncQueueing/Views/Shared/DisplayTemplates/Paginators/SyncEntryFailurePaginator.cshtml")
            .AddViewPermission("/SyncQueueing/Views/Shared/DisplayTemplates/SyncEntryFailureEntityTemplate.cshtml")
            .AddViewPermission("/SyncQueueing/Views/Shared/DisplayTemplates/EntityInfoTemplate.cshtml");
    }

    public override string DisplayName => LocalizedText.CanViewSyncFailuresCapability_DisplayName;

    public override string Description => LocalizedText.CanViewSyncFailuresCapability_Description;
}
