/*
 * Renames the two result-link columns of SensorResultAmendments, then indexes those columns and
 * AmendedById and ties each one to its parent table with a foreign key. Up runs renames first,
 * indexes second and keys last, so every later step targets the new column names. Down undoes the
 * same steps in reverse, removing keys and indexes before the columns get their old names back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220419111912_RenameSensorResultAmendmentSensorResultsNames")]
    public partial class RenameSensorResultAmendmentSensorResultsNames : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming keeps the existing values in place, unlike dropping the column and adding a
            // new one.
            migrationBuilder.RenameColumn(
                name: "OldResultsId",
                table: "SensorResultAmendments",
                newName: "OriginalResultId");

            migrationBuilder.RenameColumn(
                name: "NewResultsId",
                table: "SensorResultAmendments",
                newName: "SensorResultId");

            // Index names use the IX_Table_Column pattern, and Down must drop them by these exact
            // names.
            migrationBuilder.CreateIndex(
                name: "IX_SensorResultAmendments_AmendedById",
                table: "SensorResultAmendments",
                column: "AmendedById");

            migrationBuilder.CreateIndex(
                name: "IX_SensorResultAmendments_OriginalResultId",
                table: "SensorResultAmendments",
                column: "OriginalResultId");

            migrationBuilder.CreateIndex(
                name: "IX_SensorResultAmendments_SensorResultId",
                table: "SensorResultAmendments",
                column: "SensorResultId");

            // Restrict makes deleting a SensorResults row fail while an amendment still points at
            // it through this column, rather than deleting the amendment too.
            migrationBuilder.AddForeignKey(
                name: "FK_SensorResultAmendments_SensorResults_OriginalResultId",
                table: "SensorResultAmendments",
                column: "OriginalResultId",
                principalTable: "SensorResults",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_SensorResultAmendments_SensorResults_SensorResultId",
                table: "SensorResultAmendments",
                column: "SensorResultId",
                principalTable: "SensorResults",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // AmendedById is not renamed, so this key and its index are new constraints on a
            // column that already existed.
            migrationBuilder.AddForeignKey(
                name: "FK_SensorResultAmendments_Users_AmendedById",
                table: "SensorResultAmendments",
                column: "AmendedById",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Keys are dropped first because their names and columns refer to the renamed columns
            // that are restored at the end.
            migrationBuilder.DropForeignKey(
                name: "FK_SensorResultAmendments_SensorResults_OriginalResultId",
                table: "SensorResultAmendments");

            migrationBuilder.DropForeignKey(
                name: "FK_SensorResultAmendments_SensorResults_SensorResultId",
                table: "SensorResultAmendments");

            migrationBuilder.DropForeignKey(
                name: "FK_SensorResultAmendments_Users_AmendedById",
                table: "SensorResultAmendments");

            migrationBuilder.DropIndex(
                name: "IX_SensorResultAmendments_AmendedById",
                table: "SensorResultAmendments");

            migrationBuilder.DropIndex(
                name: "IX_SensorResultAmendments_OriginalResultId",
                table: "SensorResultAmendments");

            migrationBuilder.DropIndex(
                name: "IX_SensorResultAmendments_SensorResultId",
                table: "SensorResultAmendments");

            // These run last so the columns are renamed only once no key or index created by Up
            // still refers to them.
            migrationBuilder.RenameColumn(
                name: "SensorResultId",
                table: "SensorResultAmendments",
                newName: "NewResultsId");

            migrationBuilder.RenameColumn(
                name: "OriginalResultId",
                table: "SensorResultAmendments",
                newName: "OldResultsId");
        }
    }
}
