/*
 * An Entity Framework Core migration for CoreDbContext on SQLite. Up adds an optional Duration
 * column to SyncOccurrences and creates the SyncQueue table, whose rows each point at one
 * SyncOccurrences row, with four indexes. Down undoes these steps in reverse order, dropping the
 * table first and then the column.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20240123114337_AddSyncQueue")]
    public partial class AddSyncQueue : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The TimeSpan is kept as TEXT. Because the column is nullable, existing
            // SyncOccurrences rows get null rather than needing a default.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "Duration",
                table: "SyncOccurrences",
                type: "TEXT",
                nullable: true);

            // Keys are stored as BLOB byte arrays. The four date columns are non-null TEXT, and an
            // insert that leaves one out gets the earliest date with a zero offset.
            migrationBuilder.CreateTable(
                name: "SyncQueue",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncProcessorFullName = table.Column<string>(type: "TEXT", nullable: true),
                    SyncOccurrenceId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ChangeType = table.Column<int>(type: "INTEGER", nullable: false),
                    ClientOrHost = table.Column<string>(type: "TEXT", nullable: true),
                    EntityKey = table.Column<byte[]>(type: "BLOB", nullable: true),
                    AttemptCount = table.Column<int>(type: "INTEGER", nullable: false),
                    LastModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateTimeCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCommitted = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    EntityData = table.Column<byte[]>(type: "BLOB", nullable: true),
                    AuditEntryData = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsExport = table.Column<bool>(type: "INTEGER", nullable: false),
                    ErrorMessage = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SyncQueue", x => x.ID);
                    // SyncOccurrenceId is required. With Restrict, deleting a SyncOccurrences row
                    // that still has queue rows fails instead of cascading to them.
                    table.ForeignKey(
                        name: "FK_SyncQueue_SyncOccurrences_SyncOccurrenceId",
                        column: x => x.SyncOccurrenceId,
                        principalTable: "SyncOccurrences",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Column order matters here: lookups that filter on a leading prefix of these columns
            // can use the index, starting with ClientOrHost.
            migrationBuilder.CreateIndex(
                name: "IX_SyncQueue_ClientOrHost_SyncProcessorFullName_SyncOccurrenceId_ChangeType",
                table: "SyncQueue",
                columns: new[] { "ClientOrHost", "SyncProcessorFullName", "SyncOccurrenceId", "ChangeType" });

            // This index repeats the previous one with EntityKey added, so it can narrow a lookup
            // to a single entity.
            migrationBuilder.CreateIndex(
                name: "IX_SyncQueue_ClientOrHost_SyncProcessorFullName_SyncOccurrenceId_ChangeType_EntityKey",
                table: "SyncQueue",
                columns: new[] { "ClientOrHost", "SyncProcessorFullName", "SyncOccurrenceId", "ChangeType", "EntityKey" });

            // Indexes the sync-modified date so queries that filter or sort by it avoid a full
            // scan.
            migrationBuilder.CreateIndex(
                name: "IX_SyncQueue_DateSyncModified",
                table: "SyncQueue",
                column: "DateSyncModified");

            // Indexes the foreign key column, which lookups from a SyncOccurrences row to its
            // queue rows use.
            migrationBuilder.CreateIndex(
                name: "IX_SyncQueue_SyncOccurrenceId",
                table: "SyncQueue",
                column: "SyncOccurrenceId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The table is removed first, reversing the order of Up.
            migrationBuilder.DropTable(
                name: "SyncQueue");

            migrationBuilder.DropColumn(
                name: "Duration",
                table: "SyncOccurrences");
        }
    }
}
