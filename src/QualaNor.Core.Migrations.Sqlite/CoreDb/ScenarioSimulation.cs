/*
 * Rolls back an EF Core migration on SQLite by dropping seven scenario tables, then removing one
 * column from SimulationSets and two from SimulationRuns.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class ScenarioSimulation : Migration
    {
        /// <inheritdoc />
        protected override void Down( MigrationBuilder migrationBuilder )
        {
            // Each DropTable removes the table with all its rows, so rolling back discards any
            // stored scenario data.
            migrationBuilder.DropTable(
                name: "ScenarioMeasurementGroupMeasurands" );

            migrationBuilder.DropTable(
                name: "ScenarioPointPositionMeasurmentGroupValues" );

            migrationBuilder.DropTable(
                name: "ScenarioSimulationSetMeasurementGroups" );

            migrationBuilder.DropTable(
                name: "ScenarioPointPositions" );

            migrationBuilder.DropTable(
                name: "ScenarioMeasurementGroups" );

            migrationBuilder.DropTable(
                name: "ScenarioPoints" );

            migrationBuilder.DropTable(
                name: "ScenarioTimelinePoints" );

            // Discriminator is the column EF Core uses for table-per-hierarchy mapping; once
            // dropped, rows no longer record their entity type.
            migrationBuilder.DropColumn(
                name: "Discriminator",
                table: "SimulationSets" );

            // Both pause columns come off SimulationRuns, losing their stored values.
            migrationBuilder.DropColumn(
                name: "PauseStartTime",
                table: "SimulationRuns" );

            migrationBuilder.DropColumn(
                name: "TimeSpentPaused",
                table: "SimulationRuns" );
        }
    }
}
