/*
 * Rewrites stored capability identifiers in the Capabilities table so that two capabilities refer
 * to types under the SyncQueueing namespace instead of Sync, and Down restores the old
 * identifiers. Up and Down each run two UPDATE statements that match rows by CapabilityType and
 * overwrite both CapabilityType and Name with the same full type string.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260910144834_MoveSyncCapabilitiesIntoSyncQueueingModule")]
    public partial class MoveSyncCapabilitiesIntoSyncQueueingModule : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Passing false leaves suppressTransaction off, so the statement runs inside the
            // migration's transaction. If no row matches, the update affects zero rows and raises
            // no error.
            migrationBuilder.Sql(
                @"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability',
                    [Name] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability'",
                false
            );
            
            // Besides the namespace, the class and folder names change here:
            // SyncFailure.CanEditSyncFailuresCapability becomes
            // SyncEntryFailure.CanEditSyncEntryFailuresCapability.
            migrationBuilder.Sql(
                @"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncEntryFailure.CanEditSyncEntryFailuresCapability',
                    [Name] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncEntryFailure.CanEditSyncEntryFailuresCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncFailure.CanEditSyncFailuresCapability'",
                false
            );
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Matches by the new identifier, so every row holding it is reverted, including any
            // row that already held it before Up ran.
            migrationBuilder.Sql(
                @"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability',
                    [Name] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability'",
                false
            );
            
            // Reverses the second Up statement, restoring both the old namespace and the old
            // SyncFailure class and folder names.
            migrationBuilder.Sql(
                @"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncFailure.CanEditSyncFailuresCapability',
                    [Name] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncFailure.CanEditSyncFailuresCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncEntryFailure.CanEditSyncEntryFailuresCapability'",
                false
            );
        }
    }
}
