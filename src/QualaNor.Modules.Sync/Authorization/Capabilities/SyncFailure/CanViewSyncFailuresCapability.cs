/*
 * Defines the capability for viewing sync failures. Its constructor sets a fixed GUID and
 * registers two list actions plus the Index and Overview views, while the overrides return
 * localized name and description text.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Sync.Resources;
using System;

namespace QualaNor.Modules.Sync.Authorization.Capabilities.SyncFailure
{
    [JSViewModel]
    public class CanViewSyncFailuresCapability : CanViewCapability
    {
        public CanViewSyncFailuresCapability()
        {
            // Parsed from a constant, so the ID is the same on every construction.
            ID = Guid.Parse("6AB22E07-92AC-4F38-8A5C-008BFCE703D1");

            permissionsBuilder
                // Action Permissions
                .AddActionPermission("/SyncFailures/GetMany")
                .AddActionPermission("/SyncFailures/GetFilteredSyncFailures")
                // View Permissions
                .AddViewPermission("/Sync/Views/SyncFailure/Index.cshtml")
                .AddViewPermission("/Sync/Views/SyncFailure/Overview.cshtml")
                ;
        }

        public override string DisplayName
        {
            // Read from the LocalizedText resources.
            get { return LocalizedText.CanViewSyncFailuresCapability_DisplayName; }
        }

        public override string Description
        {
            get { return LocalizedText.CanViewSyncFailuresCapability_Description; }
        }
    }
}
