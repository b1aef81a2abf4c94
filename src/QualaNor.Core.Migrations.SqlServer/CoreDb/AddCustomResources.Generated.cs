/*
 * Creates the CustomResources table, which stores values by a Key, and makes each non-null Key
 * unique through a filtered index; Down drops the table and with it the index and all rows. Up
 * runs in two steps: it creates the table and primary key first, then the index on the table it
 * just created.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddCustomResources : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The four non-null date columns default to DateTimeOffset.MinValue (0001-01-01 00:00
            // +00:00), so an insert that leaves them out gets that value instead of failing. Key
            // is nvarchar(450) rather than max because an nvarchar(max) column cannot be an index
            // key, and 450 characters at 2 bytes each fits the 900-byte key limit.
            migrationBuilder.CreateTable(
                name: "CustomResources",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Key = table.Column<string>(type: "nvarchar(450)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Value = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // ID is the only primary key column, so a Guid can occur only once.
                    table.PrimaryKey("PK_CustomResources", x => x.ID);
                });

            // The filter takes NULL Keys out of the index, so any number of rows may have no Key.
            // Among rows that have one, a second row with Key "a" is rejected when one already
            // exists.
            migrationBuilder.CreateIndex(
                name: "IX_CustomResources_Key",
                table: "CustomResources",
                column: "Key",
                unique: true,
                filter: "[Key] IS NOT NULL");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its index and primary key, so Down needs no separate
            // DropIndex.
            migrationBuilder.DropTable(
                name: "CustomResources");
        }
    }
}
