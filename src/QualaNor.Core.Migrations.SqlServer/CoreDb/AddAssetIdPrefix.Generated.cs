/*
 * EF Core migration that adds a nullable AssetIdPrefix column of unbounded text to the Facilities,
 * Customers and AssetTypes tables. Its Down drops all three columns again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetIdPrefix : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows that already exist get no prefix and no default value is needed.
            migrationBuilder.AddColumn<string>(
                name: "AssetIdPrefix",
                table: "Facilities",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "AssetIdPrefix",
                table: "Customers",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "AssetIdPrefix",
                table: "AssetTypes",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes the columns in the same order Up added them, and any prefixes stored
            // since Up ran are lost.
            migrationBuilder.DropColumn(
                name: "AssetIdPrefix",
                table: "Facilities");

            migrationBuilder.DropColumn(
                name: "AssetIdPrefix",
                table: "Customers");

            migrationBuilder.DropColumn(
                name: "AssetIdPrefix",
                table: "AssetTypes");
        }
    }
}
