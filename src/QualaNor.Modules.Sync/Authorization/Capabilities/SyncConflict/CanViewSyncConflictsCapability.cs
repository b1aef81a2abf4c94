/*
 * Defines the capability that grants read access to sync conflicts. The constructor fixes its GUID
 * and registers the controller actions and Razor views it unlocks. The two overridden properties
 * supply its user-facing name and description from localized resources.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Sync.Resources;
using System;

namespace QualaNor.Modules.Sync.Authorization.Capabilities.SyncConflict
{
    [JSViewModel]
    public class CanViewSyncConflictsCapability : CanViewCapability
    {
        public CanViewSyncConflictsCapability()
        {
            // Parsed from a constant, so every instance carries the same ID.
            ID = Guid.Parse("B607BB28-9C83-4CC8-B8E4-07110C72FBE6");

            // Chained builder calls register each path in turn. Action entries use the
            // /Controller/Action form, and view entries use full .cshtml paths.
            permissionsBuilder
                // Action Permissions
                .AddActionPermission("/SyncConflicts/GetOne")
                .AddActionPermission("/SyncConflicts/Remove")
                .AddActionPermission("/SyncConflicts/GetMany")
                .AddActionPermission("/SyncConflicts/GetFilteredSyncConflicts")
                // View Permissions
                .AddViewPermission("/Sync/Views/Shared/SyncHeader.cshtml")
                .AddViewPermission("/Sync/Views/Shared/DisplayTemplates/FilterTemplates/SyncConflictIndexFilter.cshtml")
                .AddViewPermission("/Sync/Views/Shared/DisplayTemplates/Paginators/SyncConflictPaginator.cshtml")
                .AddViewPermission("/Sync/Views/SyncConflict/Index.cshtml")
                .AddViewPermission("/Sync/Views/SyncConflict/Overview.cshtml")
                ;
        }

        public override string DisplayName
        {
            // The text comes from the module's LocalizedText resources rather than a literal.
            get { return LocalizedText.CanViewSyncConflictsCapability_DisplayName; }
        }

        public override string Description
        {
            get { return LocalizedText.CanViewSyncConflictsCapability_Description; }
        }
    }
}
