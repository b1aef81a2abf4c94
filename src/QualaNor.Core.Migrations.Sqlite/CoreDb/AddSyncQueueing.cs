/*
 * Upgrades the SQLite core database schema with tables and columns for queued synchronisation
 * between a host and its sync clients. EF Core runs Up when the migration is applied. Up first
 * swaps the Tags index, then adds tracking columns to the existing SyncClients table. Next it
 * creates five tables: an outbound change queue, conflict records, failure records, host change
 * history and per-client full-sync entries. The secondary indexes are created last, because each
 * one needs its table to exist already; the two foreign keys need SyncClients and its ID column to
 * exist before their tables are created.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260904152219_AddSyncQueueing")]
    public partial class AddSyncQueueing : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old single-column index on Tags.Value is dropped here. It is replaced further
            // down by a unique index on Value together with DateDeleted.
            migrationBuilder.DropIndex(
                name: "IX_Tags_Value",
                table: "Tags");

            // This column and DateDisconnected are nullable text, so every SyncClients row that
            // already exists gets NULL.
            migrationBuilder.AddColumn<string>(
                name: "DateConnected",
                table: "SyncClients",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DateDisconnected",
                table: "SyncClients",
                type: "TEXT",
                nullable: true);

            // SQLite fills existing rows with the default given here, so every current client
            // starts with status 0 in this column.
            migrationBuilder.AddColumn<int>(
                name: "FullSyncQueueStatus",
                table: "SyncClients",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // The column is stored as INTEGER, so the true default is written as 1 into every
            // existing client row. Those clients read back as allowed to sync until the value is
            // changed.
            migrationBuilder.AddColumn<bool>(
                name: "IsSyncAllowed",
                table: "SyncClients",
                type: "INTEGER",
                nullable: false,
                defaultValue: true);

            // Existing clients get NULL here. The type is a long, the same CLR type as the
            // autoincrement ChangeNo keys created below, but no foreign key links this column to
            // any table.
            migrationBuilder.AddColumn<long>(
                name: "LastHostChangeNo",
                table: "SyncClients",
                type: "INTEGER",
                nullable: true);

            // This counter and UnresolvedFailureCount start at 0 for existing clients. That agrees
            // with the new queue and failure tables, which are created empty in this same
            // migration.
            migrationBuilder.AddColumn<int>(
                name: "PendingClientChangesCount",
                table: "SyncClients",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // Nullable with no default, so existing clients have NULL until a transport value is
            // written.
            migrationBuilder.AddColumn<int>(
                name: "TransportType",
                table: "SyncClients",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "UnresolvedFailureCount",
                table: "SyncClients",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // ChangeNo is an INTEGER primary key marked AUTOINCREMENT. SQLite therefore hands out
            // strictly increasing numbers and never reuses one, even after rows are deleted, so
            // ChangeNo order follows insertion order. ID is a separate BLOB identifier, and the
            // unique index created below keeps it unique. EntityData and ChangeType are required.
            // The entity id, type and primary key columns may be null. This table has no foreign
            // key to SyncClients.
            migrationBuilder.CreateTable(
                name: "SyncClientOutboundQueue",
                columns: table => new
                {
                    ChangeNo = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    EntityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    EntityType = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsWinning = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncedPayloadProperties = table.Column<string>(type: "TEXT", nullable: true),
                    EntityData = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ChangeType = table.Column<int>(type: "INTEGER", nullable: false),
                    EntityClrTypeFullName = table.Column<string>(type: "TEXT", nullable: true),
                    EntityPrimaryKeyValue = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // ChangeNo alone is the key; the ID column gets its own unique index further
                    // down.
                    table.PrimaryKey("PK_SyncClientOutboundQueue", x => x.ChangeNo);
                });

            // Conflict rows are keyed by a BLOB ID and have no foreign keys, so deleting a client
            // does not touch or block them. The change numbers here are declared int, while the
            // ChangeNo columns are long. IsResolved is required and has no default, so every
            // insert must supply it.
            migrationBuilder.CreateTable(
                name: "SyncConflicts",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ConflictingHostChangeNo = table.Column<int>(type: "INTEGER", nullable: false),
                    ConflictEntityId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    OriginatorClientId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    OrignatorClientChangeNo = table.Column<int>(type: "INTEGER", nullable: false),
                    ChangeType = table.Column<int>(type: "INTEGER", nullable: false),
                    OriginatorClientTransactionId = table.Column<string>(type: "TEXT", nullable: true),
                    SyncedEntityTypeFullName = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    HostOperationData = table.Column<byte[]>(type: "BLOB", nullable: true),
                    HostOperationException = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsResolved = table.Column<bool>(type: "INTEGER", nullable: false),
                    OriginatorClientOperationData = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key is the BLOB ID, so each conflict row is identified by that
                    // value and not by an autoincrement number.
                    table.PrimaryKey("PK_SyncConflicts", x => x.ID);
                });

            // Failure rows hold two parallel, all-nullable groups of details, one with the
            // Outbound prefix and one with the SyncEntry prefix, beside the required NumAttempts,
            // ChangeType, SyncOperationId and IsWinning. The client ids in both groups are Guid
            // values stored as TEXT, whereas the ID columns elsewhere are BLOBs. A plain SQL
            // comparison between the two forms therefore does not match. The primary key values in
            // these groups are also kept as text here, not as BLOBs.
            migrationBuilder.CreateTable(
                name: "SyncEntryFailures",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    NumAttempts = table.Column<int>(type: "INTEGER", nullable: false),
                    ChangeType = table.Column<int>(type: "INTEGER", nullable: false),
                    EntityClrTypeFullName = table.Column<string>(type: "TEXT", nullable: true),
                    OutboundEntityData = table.Column<byte[]>(type: "BLOB", nullable: true),
                    OutboundClientId = table.Column<Guid>(type: "TEXT", nullable: true),
                    OutboundChangeType = table.Column<int>(type: "INTEGER", nullable: true),
                    OutboundChangeNo = table.Column<long>(type: "INTEGER", nullable: true),
                    OutboundEntityClrTypeFullName = table.Column<string>(type: "TEXT", nullable: true),
                    OutboundEntityPrimaryKeyValue = table.Column<string>(type: "TEXT", nullable: true),
                    SyncEntryEntityData = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncEntryClientId = table.Column<Guid>(type: "TEXT", nullable: true),
                    SyncEntryChangeType = table.Column<int>(type: "INTEGER", nullable: true),
                    SyncEntryChangeNo = table.Column<long>(type: "INTEGER", nullable: true),
                    SyncEntryEntityClrTypeFullName = table.Column<string>(type: "TEXT", nullable: true),
                    SyncEntryEntityPrimaryKeyValue = table.Column<string>(type: "TEXT", nullable: true),
                    SyncedPayloadChangedProperties = table.Column<string>(type: "TEXT", nullable: true),
                    SyncOperationId = table.Column<int>(type: "INTEGER", nullable: false),
                    SyncedPayloadFailedOperationData = table.Column<string>(type: "TEXT", nullable: true),
                    TransportExceptionDetail = table.Column<string>(type: "TEXT", nullable: true),
                    TransportExceptionMessage = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    EntityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    EntityType = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsWinning = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncedPayloadProperties = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The key is the BLOB ID, and the only other index on this table is the one on
                    // DateSyncModified created below.
                    table.PrimaryKey("PK_SyncEntryFailures", x => x.ID);
                });

            // Has the same autoincrement ChangeNo and entity columns as the outbound queue, plus
            // an optional originator client. A NULL SyncClientOriginatorId is allowed and is not
            // checked against SyncClients.
            migrationBuilder.CreateTable(
                name: "SyncHostChangeHistory",
                columns: table => new
                {
                    ChangeNo = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    SyncClientOriginatorId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    EntityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    EntityType = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsWinning = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncedPayloadProperties = table.Column<string>(type: "TEXT", nullable: true),
                    EntityData = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ChangeType = table.Column<int>(type: "INTEGER", nullable: false),
                    EntityClrTypeFullName = table.Column<string>(type: "TEXT", nullable: true),
                    EntityPrimaryKeyValue = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // As in the outbound queue, AUTOINCREMENT keeps these change numbers
                    // increasing and never reused, so rows can be read in the order they were
                    // recorded.
                    table.PrimaryKey("PK_SyncHostChangeHistory", x => x.ChangeNo);
                    // With Restrict, deleting a SyncClients row fails while any history row still
                    // points at it. Those history rows must be removed or have their originator
                    // set to NULL first.
                    table.ForeignKey(
                        name: "FK_SyncHostChangeHistory_SyncClients_SyncClientOriginatorId",
                        column: x => x.SyncClientOriginatorId,
                        principalTable: "SyncClients",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each full-sync entry must belong to a client, because SyncClientId is required.
            // Otherwise it has the same autoincrement key and entity columns as the change
            // history.
            migrationBuilder.CreateTable(
                name: "SyncHostFullSyncEntries",
                columns: table => new
                {
                    ChangeNo = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    SyncClientId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    EntityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    EntityType = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsWinning = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncedPayloadProperties = table.Column<string>(type: "TEXT", nullable: true),
                    EntityData = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ChangeType = table.Column<int>(type: "INTEGER", nullable: false),
                    EntityClrTypeFullName = table.Column<string>(type: "TEXT", nullable: true),
                    EntityPrimaryKeyValue = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // ChangeNo is the key here too, and its autoincrement numbering is separate
                    // from the numbering in the history and queue tables.
                    table.PrimaryKey("PK_SyncHostFullSyncEntries", x => x.ChangeNo);
                    // Restrict means a client cannot be deleted while it still has full-sync
                    // entries. A new entry can only be inserted for a client ID that already
                    // exists.
                    table.ForeignKey(
                        name: "FK_SyncHostFullSyncEntries_SyncClients_SyncClientId",
                        column: x => x.SyncClientId,
                        principalTable: "SyncClients",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Uniqueness now covers the pair, so one tag Value may appear on several rows as long
            // as their DateDeleted values differ. Creating this index fails if existing Tags rows
            // already share both Value and DateDeleted.
            migrationBuilder.CreateIndex(
                name: "IX_Tags_Value_DateDeleted",
                table: "Tags",
                columns: new[] { "Value", "DateDeleted" },
                unique: true);

            // ChangeType is the leading column, so this index serves filters on ChangeType alone
            // or on both columns. It does not serve a filter on EntityClrTypeFullName alone.
            migrationBuilder.CreateIndex(
                name: "IX_SyncClientOutboundQueue_ChangeType_EntityClrTypeFullName",
                table: "SyncClientOutboundQueue",
                columns: new[] { "ChangeType", "EntityClrTypeFullName" });

            // Every new table gets a DateSyncModified index like this one, for lookups and
            // ordering by that timestamp text.
            migrationBuilder.CreateIndex(
                name: "IX_SyncClientOutboundQueue_DateSyncModified",
                table: "SyncClientOutboundQueue",
                column: "DateSyncModified");

            // Unique, so an insert whose ID already exists in the queue fails even though ChangeNo
            // would differ.
            migrationBuilder.CreateIndex(
                name: "IX_SyncClientOutboundQueue_ID",
                table: "SyncClientOutboundQueue",
                column: "ID",
                unique: true);

            // Indexes the conflict table's timestamp; conflict rows have no index on their change
            // numbers.
            migrationBuilder.CreateIndex(
                name: "IX_SyncConflicts_DateSyncModified",
                table: "SyncConflicts",
                column: "DateSyncModified");

            // This DateSyncModified index is the only secondary index on the failure table.
            migrationBuilder.CreateIndex(
                name: "IX_SyncEntryFailures_DateSyncModified",
                table: "SyncEntryFailures",
                column: "DateSyncModified");

            // Same column pair and leading-column rule as the outbound queue's index, here on the
            // history table.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostChangeHistory_ChangeType_EntityClrTypeFullName",
                table: "SyncHostChangeHistory",
                columns: new[] { "ChangeType", "EntityClrTypeFullName" });

            // Lets history rows be looked up and ordered by their DateSyncModified text.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostChangeHistory_DateSyncModified",
                table: "SyncHostChangeHistory",
                column: "DateSyncModified");

            // Enforces a unique ID across history rows in the same way as in the outbound queue.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostChangeHistory_ID",
                table: "SyncHostChangeHistory",
                column: "ID",
                unique: true);

            // Indexes the foreign key column, which speeds up joins to SyncClients and the
            // Restrict check SQLite runs when a client row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostChangeHistory_SyncClientOriginatorId",
                table: "SyncHostChangeHistory",
                column: "SyncClientOriginatorId");

            // The same DateSyncModified indexing as on the other new tables.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostFullSyncEntries_DateSyncModified",
                table: "SyncHostFullSyncEntries",
                column: "DateSyncModified");

            // Full-sync entries also need a unique ID apart from their ChangeNo key; a duplicate
            // ID makes the insert fail.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostFullSyncEntries_ID",
                table: "SyncHostFullSyncEntries",
                column: "ID",
                unique: true);

            // Indexes the required client reference, so reading one client's full-sync entries and
            // checking Restrict on client delete do not scan the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostFullSyncEntries_SyncClientId",
                table: "SyncHostFullSyncEntries",
                column: "SyncClientId");
        }
    }
}
