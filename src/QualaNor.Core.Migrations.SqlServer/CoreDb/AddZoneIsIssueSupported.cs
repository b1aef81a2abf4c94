/*
 * Entity Framework Core migration for the core database that adds a required boolean
 * IsIssueSupported column to the issuereturn_Zones table in Up and removes it in Down.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230227155212_AddZoneIsIssueSupported")]
    public partial class AddZoneIsIssueSupported : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, existing rows need a value; the default of true
            // marks every existing zone as supporting issue.
            migrationBuilder.AddColumn<bool>(
                name: "IsIssueSupported",
                table: "issuereturn_Zones",
                type: "bit",
                nullable: false,
                defaultValue: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored flags, so reapplying Up resets every row to
            // true.
            migrationBuilder.DropColumn(
                name: "IsIssueSupported",
                table: "issuereturn_Zones");
        }
    }
}
