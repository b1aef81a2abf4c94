/*
 * An Entity Framework Core migration that adds a nullable bit column, SupportsGroupedIssue, to the
 * AssetTypes table on upgrade and removes it on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230714104051_AddCustomAssetTypeSupportsGroupedIssue")]
    public partial class AddCustomAssetTypeSupportsGroupedIssue : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable with no default, existing rows get NULL rather than
            // false.
            migrationBuilder.AddColumn<bool>(
                name: "SupportsGroupedIssue",
                table: "AssetTypes",
                type: "bit",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it.
            migrationBuilder.DropColumn(
                name: "SupportsGroupedIssue",
                table: "AssetTypes");
        }
    }
}
