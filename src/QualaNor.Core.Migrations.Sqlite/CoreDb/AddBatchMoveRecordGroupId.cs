/*
 * Adds a required 16-byte blob GroupId column to BatchMoveRecords in SQLite, filling existing rows
 * before enforcing NOT NULL; Down removes the column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230926152253_AddBatchMoveRecordGroupId")]
    public partial class AddBatchMoveRecordGroupId : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Created nullable first so rows already in the table stay valid before they have a
            // value.
            migrationBuilder.AddColumn<byte[]>(
                name: "GroupId",
                table: "BatchMoveRecords",
                type: "BLOB",
                nullable: true);

            // Each existing row gets its own random 16 bytes, so existing records end up in
            // separate groups.
            migrationBuilder.Sql("UPDATE BatchMoveRecords Set GroupId = randomblob(16)");

            // Must run after the UPDATE, because a remaining null would break the NOT NULL
            // constraint.
            migrationBuilder.AlterColumn<byte[]>(
                name: "GroupId",
                table: "BatchMoveRecords",
                nullable: false,
                oldNullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards the stored ids, and running Up again assigns new random ones.
            migrationBuilder.DropColumn(
                name: "GroupId",
                table: "BatchMoveRecords");
        }
    }
}
