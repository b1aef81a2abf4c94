/*
 * Defines the capability for viewing sync clients. The constructor assigns a constant GUID and
 * registers the actions and views it opens, which also reach into the SyncQueueing
 * pending-host-changes pages. The overrides return localized display text. Unlike the other view
 * capabilities here, some of its actions are registered through the controller type instead of a
 * path string.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Sync.Controllers;
using QualaNor.Modules.Sync.Resources;
using System;

namespace QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncClient
{
    [JSViewModel]
    public class CanViewSyncClientsCapability : CanViewCapability
    {
        public CanViewSyncClientsCapability()
        {
            // Parsed from a constant, so the ID is identical for every instance.
            ID = Guid.Parse("5E513669-235C-4D27-BFDD-3A80779CD2FE");

            // Literal paths cover the list and pending-change endpoints. The typed entries take
            // SyncClientsController plus a nameof method name, so renaming or removing
            // GetApplicationVersionOptions or GetApplicationVersionOption surfaces at compile time
            // instead of leaving a stale string.
            permissionsBuilder
                // Action Permissions
                .AddActionPermission("/PendingChanges/GetPendingHostChanges")
                .AddActionPermission("/SyncClients/GetMany")
                .AddActionPermission("/SyncClients/GetFilteredSyncClients")
                .AddActionPermission<SyncClientsController>(nameof(SyncClientsController.GetApplicationVersionOptions))
                .AddActionPermission<SyncClientsController>(nameof(SyncClientsController.GetApplicationVersionOption))
                // View Permissions
                .AddViewPermission("/Sync/Views/SyncClient/Index.cshtml")
                .AddViewPermission("/Sync/Views/SyncClient/Overview.cshtml")
                .AddViewPermission("/Sync/Views/SyncClient/Diagnostics.cshtml")
                .AddViewPermission("/Sync/Views/SyncClient/FullSyncConfirmationDialogTemplate.cshtml")
                .AddViewPermission("/Sync/Views/SyncClient/DeleteClientConfirmationDialogTemplate.cshtml")
                .AddViewPermission("/Sync/Views/SyncClient/SyncSetupTemplates.cshtml")
                .AddViewPermission("/Sync/Views/Shared/DisplayTemplates/FilterTemplates/SyncClientIndexFilterTemplate.cshtml")
                .AddViewPermission("/SyncQueueing/Views/PendingHostChanges/Index.cshtml")
                .AddViewPermission("/SyncQueueing/Views/Shared/DisplayTemplates/Paginators/PendingChangesPaginator.cshtml")
                ;
        }

        public override string DisplayName
        {
            // The display text comes from the LocalizedText resources.
            get { return LocalizedText.CanViewSyncClientsCapability_DisplayName; }
        }

        public override string Description
        {
            get { return LocalizedText.CanViewSyncClientsCapability_Description; }
        }
    }
}
