/*
 * Rewrites stored capability rows so their type strings name classes in the SyncQueueing namespace
 * instead of Sync, and Down maps them back. Each statement matches on CapabilityType alone and
 * writes the same string into both CapabilityType and Name, so a matched row's earlier Name is
 * discarded.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.Core.Migrations.SqlServer.CoreDb;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260910144937_MoveSyncCapabilitiesIntoSyncQueueingModule")]
    public partial class MoveSyncCapabilitiesIntoSyncQueueingModule : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only the module segment changes here. Rows already holding the new value don't
            // match, so a repeat run updates zero rows.
            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability',
                    [Name] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability'");
            // Unlike the first statement, this also renames the class path, from
            // SyncFailure.CanEditSyncFailures to SyncEntryFailure.CanEditSyncEntryFailures.
            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncEntryFailure.CanEditSyncEntryFailuresCapability',
                    [Name] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncEntryFailure.CanEditSyncEntryFailuresCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncFailure.CanEditSyncFailuresCapability'");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability',
                    [Name] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncClient.CanViewSyncClientsCapability'");
            // This undoes both the class rename and the namespace move.
            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncFailure.CanEditSyncFailuresCapability',
                    [Name] = 'QualaNor.Modules.Sync.Authorization.Capabilities.SyncFailure.CanEditSyncFailuresCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.SyncQueueing.Authorization.Capabilities.SyncEntryFailure.CanEditSyncEntryFailuresCapability'");
        }
    }
}
