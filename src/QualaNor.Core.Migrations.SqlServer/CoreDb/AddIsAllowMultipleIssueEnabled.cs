/*
 * Entity Framework Core migration that adds a nullable SQL Server bit column,
 * IsAllowMultipleIssueEnabled, to the DetailedSettings table in Up and removes it again in Down.
 * The attributes bind it to CoreDbContext and give it the migration id used to order it among
 * other migrations.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230731102059_AddIsAllowMultipleIssueEnabled")]
    /// <inheritdoc />
    public partial class AddIsAllowMultipleIssueEnabled : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable and has no default, existing rows get NULL when it is
            // added.
            migrationBuilder.AddColumn<bool>(
                name: "IsAllowMultipleIssueEnabled",
                table: "DetailedSettings",
                type: "bit",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Undoes Up; any values stored in the column are lost.
            migrationBuilder.DropColumn(
                name: "IsAllowMultipleIssueEnabled",
                table: "DetailedSettings");
        }
    }
}
