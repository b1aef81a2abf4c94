/*
 * Swaps the single-column AssetId index on RoutineTestResults for a composite index on AssetId,
 * RoutineTestDefinitionId and Timestamp. Down reverses the swap.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260903032730_AddRoutineTestResultScheduleIndex")]
    public partial class AddRoutineTestResultScheduleIndex : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the old index loses nothing for AssetId-only queries, because AssetId leads
            // the new composite index.
            migrationBuilder.DropIndex(
                name: "IX_RoutineTestResults_AssetId",
                table: "RoutineTestResults");

            // Column order matters: rows group by asset, then by test definition, so Timestamp
            // ranges and ordering within one pair can use the index.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestResults_AssetId_RoutineTestDefinitionId_Timestamp",
                table: "RoutineTestResults",
                columns: new[] { "AssetId", "RoutineTestDefinitionId", "Timestamp" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up in mirror order: the composite index goes first.
            migrationBuilder.DropIndex(
                name: "IX_RoutineTestResults_AssetId_RoutineTestDefinitionId_Timestamp",
                table: "RoutineTestResults");

            // Recreates the original name and column so a later Up can drop it by that name.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestResults_AssetId",
                table: "RoutineTestResults",
                column: "AssetId");
        }
    }
}
