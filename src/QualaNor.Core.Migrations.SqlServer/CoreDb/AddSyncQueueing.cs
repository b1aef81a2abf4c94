/*
 * Rolls the SQL Server schema back through Entity Framework Core's Down step: it drops five sync
 * tables, replaces the Tags index on Value and DateDeleted with a unique index on Value alone, and
 * removes eight SyncClients columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
[Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
[Microsoft.EntityFrameworkCore.Migrations.Migration("20260904152219_AddSyncQueueing")]
public partial class AddSyncQueueing : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Each DropTable removes the table and every row in it, so queued, conflict, failure and
        // history sync data is lost on rollback.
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

        // This composite index must go so that IX_Tags_Value can be recreated on Value alone.
        migrationBuilder.DropIndex(
            name: "IX_Tags_Value_DateDeleted",
            table: "Tags");

        // Dropping these columns discards each client's stored sync state and counters.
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

        // The unique filtered index fails to build if two rows share a non-null Value, so
        // duplicates must be removed before rolling back.
        migrationBuilder.CreateIndex(
            name: "IX_Tags_Value",
            table: "Tags",
            column: "Value",
            unique: true,
            filter: "[Value] IS NOT NULL");
    }
}
