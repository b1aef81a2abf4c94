/*
 * Adds a non-null boolean IsAllowMultipleIssueEnabled column to the SQLite DisplaySettings table
 * on upgrade, and removes it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230731103147_AddIsAllowMultipleIssueEnabled")]
    public partial class AddIsAllowMultipleIssueEnabled : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite has no boolean type, so the flag is stored as INTEGER, and rows that already
            // exist get false (0).
            migrationBuilder.AddColumn<bool>(
                name: "IsAllowMultipleIssueEnabled",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored values, so re-applying Up resets every row
            // to false.
            migrationBuilder.DropColumn(
                name: "IsAllowMultipleIssueEnabled",
                table: "DisplaySettings");
        }
    }
}
