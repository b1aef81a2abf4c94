/*
 * An Entity Framework Core migration for SQL Server that adds a required boolean
 * IsIssueForGeneralUseEnabled column to DisplaySettings in Up and drops it in Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230712124746_AddIssueForGeneralUseSetting")]
    public partial class AddIssueForGeneralUseSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so existing rows need a value; the default of true turns
            // the setting on for each of them.
            migrationBuilder.AddColumn<bool>(
                name: "IsIssueForGeneralUseEnabled",
                table: "DisplaySettings",
                type: "bit",
                nullable: false,
                defaultValue: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards the stored values, and re-running Up sets every row
            // back to true.
            migrationBuilder.DropColumn(
                name: "IsIssueForGeneralUseEnabled",
                table: "DisplaySettings");
        }
    }
}
