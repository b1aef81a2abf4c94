/*
 * Adds six nullable double-precision columns to the SimulationMeasurementConfigs table when Entity
 * Framework Core applies this migration, and removes them again when it is reverted. The DbContext
 * attribute binds it to CoreDbContext, and the Migration attribute's id fixes its place in the
 * order migrations run. Up and Down mirror each other column for column.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250812185550_GpsLocationSimulation")]
    public partial class GpsLocationSimulation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every column is nullable, so rows already in the table take NULL and no default
            // value is needed for the change to succeed.
            migrationBuilder.AddColumn<double>(
                name: "LastLatitude",
                table: "SimulationMeasurementConfigs",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "LastLongitude",
                table: "SimulationMeasurementConfigs",
                type: "float",
                nullable: true);

            // SQL Server float with no precision given is the 8-byte type, so stored values keep
            // the full range of a C# double.
            migrationBuilder.AddColumn<double>(
                name: "Latitude",
                table: "SimulationMeasurementConfigs",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Longitude",
                table: "SimulationMeasurementConfigs",
                type: "float",
                nullable: true);

            // The two step sizes are independent nullable columns, so the database itself requires
            // neither to be set nor one to exceed the other.
            migrationBuilder.AddColumn<double>(
                name: "MaxStepSizeMeters",
                table: "SimulationMeasurementConfigs",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "MinStepSizeMeters",
                table: "SimulationMeasurementConfigs",
                type: "float",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards its stored values, so reverting and then reapplying
            // leaves every added column NULL on existing rows.
            migrationBuilder.DropColumn(
                name: "LastLatitude",
                table: "SimulationMeasurementConfigs");

            migrationBuilder.DropColumn(
                name: "LastLongitude",
                table: "SimulationMeasurementConfigs");

            migrationBuilder.DropColumn(
                name: "Latitude",
                table: "SimulationMeasurementConfigs");

            migrationBuilder.DropColumn(
                name: "Longitude",
                table: "SimulationMeasurementConfigs");

            migrationBuilder.DropColumn(
                name: "MaxStepSizeMeters",
                table: "SimulationMeasurementConfigs");

            migrationBuilder.DropColumn(
                name: "MinStepSizeMeters",
                table: "SimulationMeasurementConfigs");
        }
    }
}
