/*
 * Adds a non-nullable boolean IsTaskTransfer column to the issuereturn_Records table on upgrade
 * and removes it again on downgrade.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260425111622_AddIssueReturnRecordIsTaskTransfer")]
    /// <inheritdoc />
    public partial class AddIssueReturnRecordIsTaskTransfer : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is not nullable, rows that already exist need a value when it is
            // added, and defaultValue false gives each of them false.
            migrationBuilder.AddColumn<bool>(
                name: "IsTaskTransfer",
                table: "issuereturn_Records",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored IsTaskTransfer values, so running Up again
            // brings every row back only as false.
            migrationBuilder.DropColumn(
                name: "IsTaskTransfer",
                table: "issuereturn_Records");
        }
    }
}
