/*
 * Adds two queue tables for sync change tracking in SQL Server: SyncClientOutboundQueue, keyed by
 * an auto-numbered ChangeNo, and SyncQueue, keyed by a GUID and tied to SyncOccurrences. Up
 * creates both tables before their indexes, because each CreateIndex needs its table to exist.
 * SyncQueue's foreign key also needs the SyncOccurrences table, which AddSyncTables creates, to be
 * present when Up runs. Down drops both tables, which removes their indexes and SyncQueue's
 * foreign key and discards any queued rows.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddSyncQueue : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ChangeNo is a bigint identity with seed 1 and step 1. SQL Server gives the first row
            // 1, the next 2, and so on, and numbers freed by deletes are not reused. The
            // datetimeoffset defaults of year 1, midnight, offset zero apply only to inserts that
            // leave those columns out.
            migrationBuilder.CreateTable(
                name: "SyncClientOutboundQueue",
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
                    EntityClrTypeFullName = table.Column<string>(type: "nvarchar(450)", nullable: true),
                    EntityId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EntityKey = table.Column<byte[]>(type: "varbinary(max)", nullable: true),
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key is ChangeNo rather than ID. Uniqueness of ID is enforced
                    // separately by the unique index IX_SyncClientOutboundQueue_ID below.
                    table.PrimaryKey("PK_SyncClientOutboundQueue", x => x.ChangeNo);
                });

            // EntityKey is varbinary(900) here but varbinary(max) in the outbound queue, because
            // SQL Server cannot use a max-length column as an index key, and this EntityKey is
            // part of the five-column index below. InsertOrder is a plain bigint, not an identity,
            // so its value comes from whatever inserts the row. ClientOrHost is required.
            migrationBuilder.CreateTable(
                name: "SyncQueue",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ChangeType = table.Column<int>(type: "int", nullable: false),
                    ClientOrHost = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    EntityKey = table.Column<byte[]>(type: "varbinary(900)", nullable: true),
                    InsertOrder = table.Column<long>(type: "bigint", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SyncEntry = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncOccurrenceId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncProcessorFullName = table.Column<string>(type: "nvarchar(450)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SyncQueue", x => x.ID);
                    // SyncOccurrenceId is non-nullable, so each queue row must reference an
                    // existing SyncOccurrences row when inserted. Restrict makes SQL Server reject
                    // deleting an occurrence while any SyncQueue row still points at it.
                    table.ForeignKey(
                        name: "FK_SyncQueue_SyncOccurrences_SyncOccurrenceId",
                        column: x => x.SyncOccurrenceId,
                        principalTable: "SyncOccurrences",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // EntityClrTypeFullName is nvarchar(450) so it can be an index key: 450 characters at
            // two bytes each is 900 bytes.
            migrationBuilder.CreateIndex(
                name: "IX_SyncClientOutboundQueue_ChangeType_EntityClrTypeFullName",
                table: "SyncClientOutboundQueue",
                columns: new[] { "ChangeType", "EntityClrTypeFullName" });

            migrationBuilder.CreateIndex(
                name: "IX_SyncClientOutboundQueue_DateSyncModified",
                table: "SyncClientOutboundQueue",
                column: "DateSyncModified");

            // Unique index, so inserting a second outbound row with an existing ID fails even
            // though the primary key is ChangeNo.
            migrationBuilder.CreateIndex(
                name: "IX_SyncClientOutboundQueue_ID",
                table: "SyncClientOutboundQueue",
                column: "ID",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_SyncQueue_ClientOrHost_SyncProcessorFullName_SyncOccurrenceId_ChangeType",
                table: "SyncQueue",
                columns: new[] { "ClientOrHost", "SyncProcessorFullName", "SyncOccurrenceId", "ChangeType" });

            // Repeats the four-column index above with EntityKey appended. It is not unique, so
            // several rows may share the same values across all five columns.
            migrationBuilder.CreateIndex(
                name: "IX_SyncQueue_ClientOrHost_SyncProcessorFullName_SyncOccurrenceId_ChangeType_EntityKey",
                table: "SyncQueue",
                columns: new[] { "ClientOrHost", "SyncProcessorFullName", "SyncOccurrenceId", "ChangeType", "EntityKey" });

            migrationBuilder.CreateIndex(
                name: "IX_SyncQueue_DateSyncModified",
                table: "SyncQueue",
                column: "DateSyncModified");

            // A single-column index on the foreign key column can serve lookups by occurrence and
            // the Restrict check when a SyncOccurrences row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_SyncQueue_SyncOccurrenceId",
                table: "SyncQueue",
                column: "SyncOccurrenceId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither table references the other, so their drop order is free. Dropping SyncQueue
            // also removes its foreign key and leaves SyncOccurrences untouched.
            migrationBuilder.DropTable(
                name: "SyncClientOutboundQueue");

            migrationBuilder.DropTable(
                name: "SyncQueue");
        }
    }
}
