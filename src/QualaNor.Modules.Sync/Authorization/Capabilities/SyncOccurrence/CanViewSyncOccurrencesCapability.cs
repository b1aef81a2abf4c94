/*
 * Defines the view capability for sync occurrences. It is a CanViewCapability with a fixed ID that
 * grants the sync occurrence list and filter actions, the entity type option lookups under
 * SyncFailures, and the two sync occurrence views, and it reads its display text from localized
 * resources.
 */
namespace QualaNor.Modules.Sync.Authorization.Capabilities.SyncOccurrence;

using System;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using Sylenix.CS.Attributes;
using Resources;
[JSViewModel]
public class CanViewSyncOccurrencesCapability : CanViewCapability
{
    public CanViewSyncOccurrencesCapability()
        : base()
    {
        ID = new Guid("EB4A6AB8-A079-4D8B-8445-287521FCE6DF");
        // Permissions go into the builder inherited from the base class, which base() has already
        // set up by this point.
        permissionsBuilder
            .AddActionPermission("/SyncOccurrences/GetMany")
            .AddActionPermission("/SyncOccurrences/GetFilteredSyncOccurrences")
            .AddActionPermission("/SyncFailures/GetEntityTypeOption")
            .AddActionPermission("/SyncFailures/GetEntityTypeOptions")
            .AddViewPermission("/Sync/Views/SyncOccurrence/Index.cshtml")
            .AddViewPermission("/Sync/Views/SyncOccurrence/Overview.cshtml");
    }

    public override string DisplayName
    {
        get
        {
            return LocalizedText.CanViewSyncOccurrencesCapability_DisplayName;
        }
    }

    public override string Description
    {
        get
        {
            return LocalizedText.CanViewSyncOccurrencesCapability_Description;
        }
    }
}
