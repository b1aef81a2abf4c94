/*
 * Extends the sync schema with three new tables, for conflicts, per-entry failures and host-side
 * full-sync entries. It then links the SyncFailures and SyncOccurrences tables from AddSyncTables
 * with foreign keys. Tables are created first, their indexes next, and the two AddForeignKey calls
 * last. Those two calls alter tables that may already hold rows, so they succeed only if every
 * existing non-null reference matches a row in the principal table. Only SyncHostFullSyncEntries
 * gets a foreign key at creation, to SyncClients, so that table must already exist.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddSyncQueueing : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Holds a client change type and entity id alongside a host change type and entity id,
            // plus a Status int. Neither entity id column has a foreign key, so the database does
            // not check that the referenced entities exist. EntityClrTypeFullName is
            // nvarchar(max), so unlike in SyncClientOutboundQueue it cannot be an index key.
            migrationBuilder.CreateTable(
                name: "SyncConflicts",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ClientChangeType = table.Column<int>(type: "int", nullable: false),
                    ClientEntityId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    EntityClrTypeFullName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EntityTypeName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    HostChangeType = table.Column<int>(type: "int", nullable: false),
                    HostEntityId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Status = table.Column<int>(type: "int", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The only constraint is the GUID primary key. The only index is on
                    // DateSyncModified, created below.
                    table.PrimaryKey("PK_SyncConflicts", x => x.ID);
                });

            // Every column prefixed ClientEntityInfo_, HostEntityInfo_ or ExceptionInfo_ is
            // nullable. A failure row can therefore hold the client side, the host side, exception
            // details, or any mix of them. OperationDirection, RetryCount and State are required
            // ints with no database default. The text and key columns all use max types, so none
            // of them can be an index key.
            migrationBuilder.CreateTable(
                name: "SyncEntryFailures",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ClientEntityInfo_ChangeNo = table.Column<long>(type: "bigint", nullable: true),
                    ClientEntityInfo_ChangeType = table.Column<int>(type: "int", nullable: true),
                    ClientEntityInfo_EntityClrTypeFullName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ClientEntityInfo_EntityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ClientEntityInfo_EntityKey = table.Column<byte[]>(type: "varbinary(max)", nullable: true),
                    ClientEntityInfo_entityJson = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    EntityClrTypeFullName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EntityTypeName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ExceptionInfo_FullTypeName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ExceptionInfo_Message = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ExceptionInfo_StackTrace = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    HostEntityInfo_ChangeNo = table.Column<long>(type: "bigint", nullable: true),
                    HostEntityInfo_ChangeType = table.Column<int>(type: "int", nullable: true),
                    HostEntityInfo_EntityClrTypeFullName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    HostEntityInfo_EntityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    HostEntityInfo_EntityKey = table.Column<byte[]>(type: "varbinary(max)", nullable: true),
                    HostEntityInfo_entityJson = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    OperationDirection = table.Column<int>(type: "int", nullable: false),
                    RetryCount = table.Column<int>(type: "int", nullable: false),
                    State = table.Column<int>(type: "int", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // No foreign keys are declared, so a failure row is not tied to any
                    // SyncClients or SyncOccurrences row at the database level.
                    table.PrimaryKey("PK_SyncEntryFailures", x => x.ID);
                });

            // Uses the same ChangeNo identity scheme as SyncClientOutboundQueue: seed 1, step 1,
            // so rows are numbered in insert order. Unlike that table, each row also carries a
            // required SyncClientId.
            migrationBuilder.CreateTable(
                name: "SyncHostFullSyncEntries",
                columns: table => new
                {
                    ChangeNo = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ChangeType = table.Column<int>(type: "int", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    EntityClrTypeFullName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EntityId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EntityKey = table.Column<byte[]>(type: "varbinary(max)", nullable: true),
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SyncClientId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SyncHostFullSyncEntries", x => x.ChangeNo);
                    // Restrict means a SyncClients row cannot be deleted while any full-sync entry
                    // still references it. Those entries must be removed first, or the delete
                    // fails.
                    table.ForeignKey(
                        name: "FK_SyncHostFullSyncEntries_SyncClients_SyncClientId",
                        column: x => x.SyncClientId,
                        principalTable: "SyncClients",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each new table gets a DateSyncModified index, as the queue tables do. This lets
            // queries filter or sort by that timestamp without scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_SyncConflicts_DateSyncModified",
                table: "SyncConflicts",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SyncEntryFailures_DateSyncModified",
                table: "SyncEntryFailures",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SyncHostFullSyncEntries_DateSyncModified",
                table: "SyncHostFullSyncEntries",
                column: "DateSyncModified");

            // Unique index: a second entry with an existing ID is rejected on insert, even though
            // rows are keyed by ChangeNo.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostFullSyncEntries_ID",
                table: "SyncHostFullSyncEntries",
                column: "ID",
                unique: true);

            // An index on the foreign key column can serve lookups by client and the Restrict
            // check when a SyncClients row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostFullSyncEntries_SyncClientId",
                table: "SyncHostFullSyncEntries",
                column: "SyncClientId");

            // SyncFailures.SyncOccurrenceId is non-nullable, so every existing SyncFailures row
            // must already point at a real SyncOccurrences row or this statement fails.
            // IX_SyncFailures_SyncOccurrenceId from AddSyncTables already indexes the column.
            migrationBuilder.AddForeignKey(
                name: "FK_SyncFailures_SyncOccurrences_SyncOccurrenceId",
                table: "SyncFailures",
                column: "SyncOccurrenceId",
                principalTable: "SyncOccurrences",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // SyncOccurrences.SyncClientId is nullable, so rows with no client pass the check,
            // while rows with a value must match a SyncClients ID. From here on, a SyncClients row
            // still used by an occurrence cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_SyncOccurrences_SyncClients_SyncClientId",
                table: "SyncOccurrences",
                column: "SyncClientId",
                principalTable: "SyncClients",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
