/*
 * Rolls back the sync queueing schema: Down drops five sync tables, removes eight sync-state
 * columns from SyncClients, and swaps the Tags index on Value and DateDeleted back to a unique
 * index on Value alone.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddSyncQueueing : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these tables discards any queued outbound changes, conflicts, failures and
            // host history they hold, and the rollback keeps no copy.
            migrationBuilder.DropTable(
                name: "SyncClientOutboundQueue");

            migrationBuilder.DropTable(
                name: "SyncConflicts");

            migrationBuilder.DropTable(
                name: "SyncEntryFailures");

            migrationBuilder.DropTable(
                name: "SyncHostChangeHistory");

            migrationBuilder.DropTable(
                name: "SyncHostFullSyncEntries");

            migrationBuilder.DropIndex(
                name: "IX_Tags_Value_DateDeleted",
                table: "Tags");

            // Each dropped column loses its stored values for every SyncClients row.
            migrationBuilder.DropColumn(
                name: "DateConnected",
                table: "SyncClients");

            migrationBuilder.DropColumn(
                name: "DateDisconnected",
                table: "SyncClients");

            migrationBuilder.DropColumn(
                name: "FullSyncQueueStatus",
                table: "SyncClients");

            migrationBuilder.DropColumn(
                name: "IsSyncAllowed",
                table: "SyncClients");

            migrationBuilder.DropColumn(
                name: "LastHostChangeNo",
                table: "SyncClients");

            migrationBuilder.DropColumn(
                name: "PendingClientChangesCount",
                table: "SyncClients");

            migrationBuilder.DropColumn(
                name: "TransportType",
                table: "SyncClients");

            migrationBuilder.DropColumn(
                name: "UnresolvedFailureCount",
                table: "SyncClients");

            // Uniqueness on Value alone cannot be built if two Tags rows share a Value, for
            // example two rows that differ only in DateDeleted, so such duplicates must be removed
            // before rolling back.
            migrationBuilder.CreateIndex(
                name: "IX_Tags_Value",
                table: "Tags",
                column: "Value",
                unique: true);
        }
    }
}
