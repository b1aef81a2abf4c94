/*
 * An Entity Framework Core migration that reshapes ReportDefinitions. Up makes ReportId and
 * Revision nullable and renames them to Revision_GroupId and Revision_Version. It also adds
 * Revision_ID, filled from each row's ID, and replaces the unique three-column index with a
 * non-unique two-column one. Down reverses these steps, filling NULLs before the columns become
 * required again.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220913141030_UpdateReportRevision")]
    public partial class UpdateReportRevision : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old index covers ReportId and Revision, which are renamed below, so it is
            // dropped before they change.
            migrationBuilder.DropIndex(
                name: "IX_ReportDefinitions_ReportId_Revision_DateDeleted",
                table: "ReportDefinitions");

            // Nullability is changed before the rename, and the renamed column keeps the nullable
            // definition.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ReportId",
                table: "ReportDefinitions",
                type: "BLOB",
                nullable: true,
                oldType: "BLOB");

            migrationBuilder.RenameColumn(
                name: "ReportId",
                table: "ReportDefinitions",
                newName: "Revision_GroupId");

            migrationBuilder.AlterColumn<int>(
                name: "Revision",
                table: "ReportDefinitions",
                type: "INTEGER",
                nullable: true,
                oldType: "INTEGER");

            migrationBuilder.RenameColumn(
                name: "Revision",
                table: "ReportDefinitions",
                newName: "Revision_Version");

            // Revision_ID is added as nullable so existing rows need no default value; the SQL at
            // the end of Up fills it.
            migrationBuilder.AddColumn<byte[]>(
                name: "Revision_ID",
                table: "ReportDefinitions",
                type: "BLOB",
                nullable: true);

            // This index is not unique and leaves out DateDeleted, so several rows may share a
            // group and version.
            migrationBuilder.CreateIndex(
                name: "IX_ReportDefinitions_Revision_GroupId_Revision_Version",
                table: "ReportDefinitions",
                columns: new[] { "Revision_GroupId", "Revision_Version" });

            // This runs after the column exists, and each row copies its own ID. For example, a
            // row whose ID is X gets a Revision_ID of X.
            migrationBuilder.Sql("UPDATE ReportDefinitions SET Revision_ID = ID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropped first because it covers columns that are renamed below.
            migrationBuilder.DropIndex(
                name: "IX_ReportDefinitions_Revision_GroupId_Revision_Version",
                table: "ReportDefinitions");

            // Revision_ID values are discarded here, and Down does not carry them into any other
            // column.
            migrationBuilder.DropColumn(
                name: "Revision_ID",
                table: "ReportDefinitions");

            // Down renames the columns back, so group and version values are carried over. Rows
            // without a value get an empty ReportId and a Revision of 0.
            migrationBuilder.Sql("UPDATE ReportDefinitions SET Revision_GroupId = X'' WHERE Revision_GroupId IS NULL");
            migrationBuilder.Sql("UPDATE ReportDefinitions SET Revision_Version = 0 WHERE Revision_Version IS NULL");

            migrationBuilder.RenameColumn(
                name: "Revision_GroupId",
                table: "ReportDefinitions",
                newName: "ReportId");

            // The NULL-filling updates above must run before this step, or existing NULL values
            // would conflict with the NOT NULL rule.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ReportId",
                table: "ReportDefinitions",
                type: "BLOB",
                nullable: false,
                oldType: "BLOB",
                oldNullable: true);

            migrationBuilder.RenameColumn(
                name: "Revision_Version",
                table: "ReportDefinitions",
                newName: "Revision");

            migrationBuilder.AlterColumn<int>(
                name: "Revision",
                table: "ReportDefinitions",
                type: "INTEGER",
                nullable: false,
                oldType: "INTEGER",
                oldNullable: true);

            // The restored index is unique, so creating it fails if rows share ReportId, Revision
            // and DateDeleted, which Up's index allowed.
            migrationBuilder.CreateIndex(
                name: "IX_ReportDefinitions_ReportId_Revision_DateDeleted",
                table: "ReportDefinitions",
                columns: new[] { "ReportId", "Revision", "DateDeleted" },
                unique: true);
        }
    }
}
