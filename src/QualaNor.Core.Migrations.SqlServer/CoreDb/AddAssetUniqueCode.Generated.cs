/*
 * Adds an optional UniqueCode to assets and a filtered unique index that rejects duplicate code
 * and serial combinations within an asset type. Down drops the index before the column it covers,
 * since the column cannot go while the index uses it.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetUniqueCode : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // nvarchar(450) rather than max keeps the column usable as an index key, which SQL
            // Server does not allow for nvarchar(max).
            migrationBuilder.AddColumn<string>(
                name: "UniqueCode",
                table: "Assets",
                type: "nvarchar(450)",
                nullable: true);

            // Uniqueness is checked only where both UniqueCode and SerialNo are set: two assets of
            // one type with code A and serial 1 clash unless their DateDisabled values differ,
            // while rows missing either value never clash.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_AssetTypeId_UniqueCode_SerialNo_DateDisabled",
                table: "Assets",
                columns: new[] { "AssetTypeId", "UniqueCode", "SerialNo", "DateDisabled" },
                unique: true,
                filter: "[UniqueCode] IS NOT NULL AND [SerialNo] IS NOT NULL");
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
