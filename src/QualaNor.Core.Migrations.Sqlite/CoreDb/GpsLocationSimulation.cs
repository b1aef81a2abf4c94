/*
 * Schema migration for the SQLite provider that adds six nullable double columns to
 * SimulationMeasurementConfigs: two coordinate pairs and a minimum and maximum step size. Up adds
 * the columns and Down drops the same six by name, so both lists must stay in step for a rollback
 * to restore the earlier schema. The attributes bind the migration to CoreDbContext and give the
 * identifier EF Core uses to order and record it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250812184335_GpsLocationSimulation")]
    public partial class GpsLocationSimulation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each column is nullable with no default, so rows that already exist get NULL instead
            // of an invented coordinate or step value; making a column required would need a
            // defaultValue.
            migrationBuilder.AddColumn<double>(
                name: "LastLatitude",
                table: "SimulationMeasurementConfigs",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "LastLongitude",
                table: "SimulationMeasurementConfigs",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Latitude",
                table: "SimulationMeasurementConfigs",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Longitude",
                table: "SimulationMeasurementConfigs",
                type: "REAL",
                nullable: true);

            // The two step-size columns are independent, and the schema does not check that the
            // minimum is no larger than the maximum.
            migrationBuilder.AddColumn<double>(
                name: "MaxStepSizeMeters",
                table: "SimulationMeasurementConfigs",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "MinStepSizeMeters",
                table: "SimulationMeasurementConfigs",
                type: "REAL",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards its stored values, so a downgrade loses any data written
            // to these six columns.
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
