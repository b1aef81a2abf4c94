/*
 * An Entity Framework Core migration for the SQLite core database that renames the two
 * result-reference columns of SensorResultAmendments and then indexes them and the AmendedById
 * column and ties them to their parent tables with foreign keys. Up renames first, so that the
 * indexes and keys it then creates refer to the new column names. Down undoes each step in reverse
 * order: it drops the keys, then the indexes, and then restores the old names.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20220419105524_RenameSensorResultAmendmentSensorResultsNames")]
    public partial class RenameSensorResultAmendmentSensorResultsNames : Migration
    {
        /// <summary>
        /// Applies the schema change. Each call adds an operation that EF Core runs in the order
        /// written.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both renames must come before the index and key calls below, because those calls
            // name OriginalResultId and SensorResultId and would not find the old columns.
            migrationBuilder.RenameColumn(
                name: "OldResultsId",
                table: "SensorResultAmendments",
                newName: "OriginalResultId");

            migrationBuilder.RenameColumn(
                name: "NewResultsId",
                table: "SensorResultAmendments",
                newName: "SensorResultId");

            // Gives each of the three referencing columns its own non-unique index, so lookups of
            // amendments by user or by result do not scan the table.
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

            // With Restrict, deleting a SensorResults row fails while any amendment still points
            // to it. For example, an amendment with OriginalResultId 5 blocks deleting the result
            // with ID 5.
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

            // Links AmendedById to Users. Restrict likewise prevents deleting a user who is still
            // referenced by an amendment.
            migrationBuilder.AddForeignKey(
                name: "FK_SensorResultAmendments_Users_AmendedById",
                table: "SensorResultAmendments",
                column: "AmendedById",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Reverts Up. Its operations run in the reverse of Up's order.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops the keys before their indexes, so no constraint is left depending on an index
            // that is being removed.
            migrationBuilder.DropForeignKey(
                name: "FK_SensorResultAmendments_SensorResults_OriginalResultId",
                table: "SensorResultAmendments");

            migrationBuilder.DropForeignKey(
                name: "FK_SensorResultAmendments_SensorResults_SensorResultId",
                table: "SensorResultAmendments");

            migrationBuilder.DropForeignKey(
                name: "FK_SensorResultAmendments_Users_AmendedById",
                table: "SensorResultAmendments");

            // Drops the indexes before the renames, because their names and columns use the new
            // column names.
            migrationBuilder.DropIndex(
                name: "IX_SensorResultAmendments_AmendedById",
                table: "SensorResultAmendments");

            migrationBuilder.DropIndex(
                name: "IX_SensorResultAmendments_OriginalResultId",
                table: "SensorResultAmendments");

            migrationBuilder.DropIndex(
                name: "IX_SensorResultAmendments_SensorResultId",
                table: "SensorResultAmendments");

            // Renames back last, so the columns end up with the names that held before Up ran.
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
