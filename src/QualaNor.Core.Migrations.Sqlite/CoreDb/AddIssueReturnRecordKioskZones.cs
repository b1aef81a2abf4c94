/*
 * Extends issue/return records so each one can point to an issue zone and a return zone in the
 * zones table. Up adds two nullable BLOB columns, indexes each one, and then links each to the
 * zones table's ID column. Down undoes these steps in reverse dependency order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20260108135523_AddIssueReturnRecordKioskZones")]
    public partial class AddIssueReturnRecordKioskZones : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing rows get NULL and need no default value. A NULL
            // value also satisfies the foreign key added below, so records without a zone stay
            // valid.
            migrationBuilder.AddColumn<byte[]>(
                name: "KioskIssueZoneId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "KioskReturnZoneId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true);

            // Each foreign key column gets its own index, which supports lookups and joins from a
            // zone to its records.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_KioskIssueZoneId",
                table: "issuereturn_Records",
                column: "KioskIssueZoneId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_KioskReturnZoneId",
                table: "issuereturn_Records",
                column: "KioskReturnZoneId");

            // Restrict makes the database refuse to delete a zone while any record still
            // references it as its issue zone. Callers must clear or reassign those records first.
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_issuereturn_Zones_KioskIssueZoneId",
                table: "issuereturn_Records",
                column: "KioskIssueZoneId",
                principalTable: "issuereturn_Zones",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_issuereturn_Zones_KioskReturnZoneId",
                table: "issuereturn_Records",
                column: "KioskReturnZoneId",
                principalTable: "issuereturn_Zones",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign keys are dropped first because they depend on the columns that are
            // removed at the end.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_issuereturn_Zones_KioskIssueZoneId",
                table: "issuereturn_Records");

            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_issuereturn_Zones_KioskReturnZoneId",
                table: "issuereturn_Records");

            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_KioskIssueZoneId",
                table: "issuereturn_Records");

            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_KioskReturnZoneId",
                table: "issuereturn_Records");

            // Dropping the columns discards any zone links stored in existing records, and a later
            // Up cannot restore them.
            migrationBuilder.DropColumn(
                name: "KioskIssueZoneId",
                table: "issuereturn_Records");

            migrationBuilder.DropColumn(
                name: "KioskReturnZoneId",
                table: "issuereturn_Records");
        }
    }
}
