/*
 * An Entity Framework Core schema migration for SQL Server. Up adds nullable float columns for
 * Hp07 dose and rate warnings to SensorSettings and SensorResults, then seeds the rate-off warning
 * from existing alarm values. Down drops the same four columns.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250430121952_AddEpdProperties")]
    public partial class AddEpdProperties : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each new column is nullable, so existing rows stay valid with NULL and no default
            // value is needed.
            migrationBuilder.AddColumn<double>(
                name: "Hp07DoseWarningThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Hp07DoseWarning",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Hp07RateOffWarning",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Hp07RateOnWarning",
                table: "SensorResults",
                type: "float",
                nullable: true);

            // This raw UPDATE must come after the AddColumn calls because it writes
            // Hp07RateOffWarning. It fills that column from the existing alarm value, only on rows
            // whose SensorResultType is 'EpdResult'.
            migrationBuilder.Sql(@"UPDATE SensorResults Set Hp07RateOffWarning = Hp07RateOffAlarm WHERE SensorResultType = 'EpdResult' AND Hp10RateOffWarning is NULL");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns deletes their data, so Down does not keep the values that Up
            // copied in.
            migrationBuilder.DropColumn(
                name: "Hp07DoseWarningThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "Hp07DoseWarning",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Hp07RateOffWarning",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Hp07RateOnWarning",
                table: "SensorResults");
        }
    }
}
