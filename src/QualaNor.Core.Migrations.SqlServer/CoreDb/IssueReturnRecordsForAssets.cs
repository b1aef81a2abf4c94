/*
 * Renames the SensorId column of issuereturn_Records to AssetId, along with its index and foreign
 * key, so each record points at Assets.ID under the new name. Up drops the foreign key, renames
 * the column and index, then recreates the key with the same Restrict delete rule. Down runs the
 * same steps in reverse.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb {
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230119101945_IssueReturnRecordsForAssets")]
    public partial class IssueReturnRecordsForAssets : Migration {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder) {
            // The constraint is dropped first so that it can be recreated under a name matching
            // the renamed column.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Assets_SensorId",
                table: "issuereturn_Records");

            // Renaming keeps existing values, so each record's link to its asset survives the
            // change.
            migrationBuilder.RenameColumn(
                name: "SensorId",
                table: "issuereturn_Records",
                newName: "AssetId");

            // Only the index name changes to follow the column; the indexed column stays the same.
            migrationBuilder.RenameIndex(
                name: "IX_issuereturn_Records_SensorId",
                table: "issuereturn_Records",
                newName: "IX_issuereturn_Records_AssetId");

            // Restrict rejects deleting an Assets row while any record still references it.
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_Assets_AssetId",
                table: "issuereturn_Records",
                column: "AssetId",
                principalTable: "Assets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder) {
            // The steps run in the same order as in Up: drop the constraint, rename, then
            // recreate.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Assets_AssetId",
                table: "issuereturn_Records");

            migrationBuilder.RenameColumn(
                name: "AssetId",
                table: "issuereturn_Records",
                newName: "SensorId");

            migrationBuilder.RenameIndex(
                name: "IX_issuereturn_Records_AssetId",
                table: "issuereturn_Records",
                newName: "IX_issuereturn_Records_SensorId");

            // Restores the original constraint name with the same Restrict rule, so the schema
            // matches its state before Up ran.
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_Assets_SensorId",
                table: "issuereturn_Records",
                column: "SensorId",
                principalTable: "Assets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
