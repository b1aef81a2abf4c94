/*
 * Adds three required true/false columns to the Asset_RoutineTestDefinitions table and removes
 * them again on rollback. Up creates each column as a non-nullable SQL Server bit with a default
 * of false. Down drops the same three columns.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230606144026_AddRoutineTestDefinitionAssetTypes")]
    public partial class AddRoutineTestDefinitionAssetTypes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A non-nullable column added to a table that may already hold rows needs a default
            // value. Existing rows therefore get false, so no asset counts as required until a row
            // is updated.
            migrationBuilder.AddColumn<bool>(
                name: "BackgroundAssetIsRequired",
                table: "Asset_RoutineTestDefinitions",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Same shape as the column above, so existing rows also start at false here.
            migrationBuilder.AddColumn<bool>(
                name: "ComparisonAssetIsRequired",
                table: "Asset_RoutineTestDefinitions",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "TestAssetIsRequired",
                table: "Asset_RoutineTestDefinitions",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any values stored in these columns. No column depends on
            // another, so the drop order doesn't matter.
            migrationBuilder.DropColumn(
                name: "BackgroundAssetIsRequired",
                table: "Asset_RoutineTestDefinitions");

            migrationBuilder.DropColumn(
                name: "ComparisonAssetIsRequired",
                table: "Asset_RoutineTestDefinitions");

            migrationBuilder.DropColumn(
                name: "TestAssetIsRequired",
                table: "Asset_RoutineTestDefinitions");
        }
    }
}
