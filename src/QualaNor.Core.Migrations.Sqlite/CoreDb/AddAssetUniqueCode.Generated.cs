/*
 * Adds a nullable UniqueCode column to Assets and a unique index over asset type, code, serial
 * number and disable date. Down drops the index before the column, because the index is built on
 * that column.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetUniqueCode : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "UniqueCode",
                table: "Assets",
                type: "TEXT",
                nullable: true);

            // SQLite treats NULLs as distinct in a unique index. For example, two assets sharing
            // AssetTypeId, UniqueCode and SerialNo with DateDisabled NULL on both are both
            // accepted. Existing rows all start with UniqueCode NULL, so none of them can collide
            // when the index is built.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_AssetTypeId_UniqueCode_SerialNo_DateDisabled",
                table: "Assets",
                columns: new[] { "AssetTypeId", "UniqueCode", "SerialNo", "DateDisabled" },
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_Assets_AssetTypeId_UniqueCode_SerialNo_DateDisabled",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "UniqueCode",
                table: "Assets");
        }
    }
}
