/*
 * Rolls this migration back by dropping five tables and then one column from ViewSettings, in that
 * order.
 */
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddSimulationAndDataGrid : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each DropTable removes the table together with all of its rows, so rolling back
            // discards any stored data.
            migrationBuilder.DropTable(
                name: "DataGridConfigurations");

            migrationBuilder.DropTable(
                name: "SimulationMeasurementConfigs");

            migrationBuilder.DropTable(
                name: "SimulationRuns");

            migrationBuilder.DropTable(
                name: "SimulationSensorConfigurations");

            migrationBuilder.DropTable(
                name: "SimulationSets");

            // The ViewSettings rows stay, but the value each one held in this column is lost.
            migrationBuilder.DropColumn(
                name: "SelectedDataGridConfigurationId",
                table: "ViewSettings");
        }
    }
}
