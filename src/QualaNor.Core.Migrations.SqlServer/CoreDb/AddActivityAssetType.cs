/*
 * Renames the activities table's foreign-key column to AssetTypes from SensorTypeId to
 * AssetTypeId, along with its index and constraint, and undoes that on rollback. Up drops the old
 * foreign key, renames the column and index, then re-adds the constraint under the new name. Down
 * mirrors those steps in the same order. Renaming in place keeps existing row values.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230323130851_AddActivityAssetType")]
    public partial class AddActivityAssetType : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped first because its name embeds the old column name, and it
            // is recreated afterwards with a name matching the renamed column.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Activities_AssetTypes_SensorTypeId",
                table: "issuereturn_Activities");

            migrationBuilder.RenameColumn(
                name: "SensorTypeId",
                table: "issuereturn_Activities",
                newName: "AssetTypeId");

            migrationBuilder.RenameIndex(
                name: "IX_issuereturn_Activities_SensorTypeId",
                table: "issuereturn_Activities",
                newName: "IX_issuereturn_Activities_AssetTypeId");

            // Restrict makes deleting an AssetTypes row that an activity still references fail
            // instead of cascading.
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Activities_AssetTypes_AssetTypeId",
                table: "issuereturn_Activities",
                column: "AssetTypeId",
                principalTable: "AssetTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // These names exist only after Up has run, so Down assumes that state.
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
