/*
 * Renames the issuereturn_Records column SensorId to AssetId under Entity Framework Core and
 * carries its index and its foreign key to Assets.ID along with it. Up and Down mirror each other,
 * so rolling back restores the former column, index and constraint names.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230118145400_IssueReturnRecordsForAssets")]
    public partial class IssueReturnRecordsForAssets : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign key names the column, so it is dropped before the rename and recreated
            // afterwards under a name that matches the new column.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Assets_SensorId",
                table: "issuereturn_Records");

            migrationBuilder.RenameColumn(
                name: "SensorId",
                table: "issuereturn_Records",
                newName: "AssetId");

            // Keeps the index name in step with the renamed column.
            migrationBuilder.RenameIndex(
                name: "IX_issuereturn_Records_SensorId",
                table: "issuereturn_Records",
                newName: "IX_issuereturn_Records_AssetId");

            // Restrict makes deleting an Assets row fail while any record still refers to it.
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_Assets_AssetId",
                table: "issuereturn_Records",
                column: "AssetId",
                principalTable: "Assets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Undoes Up in the same order: drop the constraint, rename the column and index back,
            // then restore the old key.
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
