/*
 * An Entity Framework Core migration that renames the issuereturn_Activities column SensorTypeId
 * to AssetTypeId, along with its index and its foreign key to AssetTypes. Down repeats Up's four
 * steps with the old and new names swapped.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb {
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230323114347_AddActivityAssetType")]
    public partial class AddActivityAssetType : Migration {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder) {
            // The foreign key is named after and bound to the old column, so it is dropped before
            // the rename and re-created afterwards.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Activities_AssetTypes_SensorTypeId",
                table: "issuereturn_Activities");

            migrationBuilder.RenameColumn(
                name: "SensorTypeId",
                table: "issuereturn_Activities",
                newName: "AssetTypeId");

            // Only the index name changes; it still covers the same column, now called
            // AssetTypeId.
            migrationBuilder.RenameIndex(
                name: "IX_issuereturn_Activities_SensorTypeId",
                table: "issuereturn_Activities",
                newName: "IX_issuereturn_Activities_AssetTypeId");

            // Restrict blocks deleting an AssetTypes row while any activity still refers to it.
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Activities_AssetTypes_AssetTypeId",
                table: "issuereturn_Activities",
                column: "AssetTypeId",
                principalTable: "AssetTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder) {
            // Down undoes Up in the same order, restoring the SensorTypeId names.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Activities_AssetTypes_AssetTypeId",
                table: "issuereturn_Activities");

            migrationBuilder.RenameColumn(
                name: "AssetTypeId",
                table: "issuereturn_Activities",
                newName: "SensorTypeId");

            migrationBuilder.RenameIndex(
                name: "IX_issuereturn_Activities_AssetTypeId",
                table: "issuereturn_Activities",
                newName: "IX_issuereturn_Activities_SensorTypeId");

            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Activities_AssetTypes_SensorTypeId",
                table: "issuereturn_Activities",
                column: "SensorTypeId",
                principalTable: "AssetTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
