/*
 * Rolls the SQLite schema back by dropping five simulation and data grid tables, then removing the
 * grid selection column from ViewSettings.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
public partial class AddSimulationAndDataGrid : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Each DropTable removes its table along with every stored row, so this rollback loses
        // saved grid and simulation data.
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

        // Runs last, after the tables are gone.
        migrationBuilder.DropColumn(
            name: "SelectedDataGridConfigurationId",
            table: "ViewSettings");
    }
}
