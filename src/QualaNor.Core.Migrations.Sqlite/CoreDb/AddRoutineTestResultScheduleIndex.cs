/*
 * Replaces the single-column AssetId index on RoutineTestResults with a composite index over
 * AssetId, RoutineTestDefinitionId and Timestamp. Down reverses Up step for step, restoring the
 * original index.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260903032714_AddRoutineTestResultScheduleIndex")]
    public partial class AddRoutineTestResultScheduleIndex : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The AssetId-only index can go because the composite index below starts with AssetId
            // and can still serve AssetId-only lookups.
            migrationBuilder.DropIndex(
                name: "IX_RoutineTestResults_AssetId",
                table: "RoutineTestResults");

            // Column order matters here: the leading equality columns come first, then Timestamp
            // for range filters or ordering within one asset and definition.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestResults_AssetId_RoutineTestDefinitionId_Timestamp",
                table: "RoutineTestResults",
                columns: new[] { "AssetId", "RoutineTestDefinitionId", "Timestamp" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the composite index first mirrors Up in reverse order.
            migrationBuilder.DropIndex(
                name: "IX_RoutineTestResults_AssetId_RoutineTestDefinitionId_Timestamp",
                table: "RoutineTestResults");

            // This recreates the index exactly as it stood before Up ran.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestResults_AssetId",
                table: "RoutineTestResults",
                column: "AssetId");
        }
    }
}
