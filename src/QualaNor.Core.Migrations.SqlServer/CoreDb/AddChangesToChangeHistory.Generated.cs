/*
 * Creates SyncHostChangeHistory, a log whose rows are numbered by an identity column and record a
 * change type, the changed entity's id, key bytes and CLR type name, and optionally the sync
 * client that originated the change. ChangeNo is the primary key, so each insert takes the next
 * number, while the GUID ID is kept unique by a separate index. Down drops the table together with
 * its indexes and foreign key.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddChangesToChangeHistory : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Identity "1, 1" starts at 1 and steps by 1, so the first three inserted rows get
            // ChangeNo 1, 2 and 3 without the caller supplying it, and bigint leaves room for far
            // more rows than int. EntityClrTypeFullName is nvarchar(450) so it can be a key column
            // of the composite index below.
            migrationBuilder.CreateTable(
                name: "SyncHostChangeHistory",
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
                    SyncClientOriginatorId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // Keyed by the numeric ChangeNo rather than ID; on SQL Server the primary key
                    // is clustered by default, so rows are stored in ChangeNo order.
                    table.PrimaryKey("PK_SyncHostChangeHistory", x => x.ChangeNo);
                    // The originator is optional; Restrict makes deleting a SyncClients row fail
                    // while any change row still names it.
                    table.ForeignKey(
                        name: "FK_SyncHostChangeHistory_SyncClients_SyncClientOriginatorId",
                        column: x => x.SyncClientOriginatorId,
                        principalTable: "SyncClients",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Composite on ChangeType then EntityClrTypeFullName, so it serves lookups by change
            // type alone or by change type and entity type together, but not by entity type alone.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostChangeHistory_ChangeType_EntityClrTypeFullName",
                table: "SyncHostChangeHistory",
                columns: new[] { "ChangeType", "EntityClrTypeFullName" });

            // Supports queries that filter or order history rows by their last sync modification
            // time.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostChangeHistory_DateSyncModified",
                table: "SyncHostChangeHistory",
                column: "DateSyncModified");

            // Unique, so two history rows can never share an ID even though ID is not the primary
            // key; inserting a repeated ID fails.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostChangeHistory_ID",
                table: "SyncHostChangeHistory",
                column: "ID",
                unique: true);

            // Lets the Restrict check on a sync client delete, and lookups of changes by
            // originator, avoid scanning the table.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostChangeHistory_SyncClientOriginatorId",
                table: "SyncHostChangeHistory",
                column: "SyncClientOriginatorId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table removes its identity, key, foreign key and all four indexes in
            // one step.
            migrationBuilder.DropTable(
                name: "SyncHostChangeHistory");
        }
    }
}
