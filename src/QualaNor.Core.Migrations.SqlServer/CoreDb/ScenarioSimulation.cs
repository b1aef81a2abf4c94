/*
 * Reverts the scenario simulation schema: Down deletes seven scenario tables, then removes one
 * column from SimulationSets and two from SimulationRuns.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable EF1001

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class ScenarioSimulation : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table discards every row it holds, so rolling back loses all stored
            // scenario data.
            migrationBuilder.DropTable(
                name: "ScenarioMeasurementGroupMeasurands");

            migrationBuilder.DropTable(
                name: "ScenarioPointPositionMeasurmentGroupValues");

            migrationBuilder.DropTable(
                name: "ScenarioSimulationSetMeasurementGroups");

            migrationBuilder.DropTable(
                name: "ScenarioPointPositions");

            migrationBuilder.DropTable(
                name: "ScenarioMeasurementGroups");

            migrationBuilder.DropTable(
                name: "ScenarioPoints");

            migrationBuilder.DropTable(
                name: "ScenarioTimelinePoints");

            // Discriminator is the column EF Core uses to tell derived entity types apart within
            // one table; once it is gone, SimulationSets rows carry no type marker.
            migrationBuilder.DropColumn(
                name: "Discriminator",
                table: "SimulationSets");

            // Removing PauseStartTime and TimeSpentPaused deletes any pause timing recorded for
            // existing runs.
            migrationBuilder.DropColumn(
                name: "PauseStartTime",
                table: "SimulationRuns");

            migrationBuilder.DropColumn(
                name: "TimeSpentPaused",
                table: "SimulationRuns");
        }
    }
}
