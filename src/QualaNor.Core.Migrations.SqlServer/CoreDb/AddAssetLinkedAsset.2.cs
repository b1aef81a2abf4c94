/*
 * Schema migration for CoreDbContext that, in Up, adds two nullable int columns to the Asset table
 * and a composite index over them, and in Down removes all three. Up creates the columns before
 * the index that refers to them, and Down undoes the steps in reverse order.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230601103850_AddAssetLinkedAsset")]
    public partial class AddAssetLinkedAsset : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in Asset need no value when the column is added.
            migrationBuilder.AddColumn<int>(
                name: "LinkedAssetId",
                table: "Asset",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "LinkedAssetIdIsRemote",
                table: "Asset",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Asset_LinkedAssetId_LinkedAssetIdIsRemote",
                table: "Asset",
                columns: new[] { "LinkedAssetId", "LinkedAssetIdIsRemote" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index goes first because SQL Server will not drop a column that an index still
            // covers.
            migrationBuilder.DropIndex(
                name: "IX_Asset_LinkedAssetId_LinkedAssetIdIsRemote",
                table: "Asset");

            migrationBuilder.DropColumn(
                name: "LinkedAssetId",
                table: "Asset");

            migrationBuilder.DropColumn(
                name: "LinkedAssetIdIsRemote",
                table: "Asset");
        }
    }
}
