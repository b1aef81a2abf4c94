/*
 * Adds seven nullable columns to the SQL Server schema, three to SensorSettings and four to
 * SensorResults, and removes them again on rollback. Up and Down mirror each other column for
 * column, so a column added in Up without a matching DropColumn in Down would survive a downgrade.
 * The Migration attribute's identifier places this step in order among the context's other
 * migrations.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251120164236_AddDmcSensorTypeUpdate")]
    public partial class AddDmcSensorTypeUpdate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every added column is nullable, so existing rows simply get NULL and the ALTER needs
            // no default value on populated tables.
            migrationBuilder.AddColumn<bool>(
                name: "DmcSettings_IsTelemetryEnabled",
                table: "SensorSettings",
                type: "bit",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Hp10DoseWarningThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            // A TimeSpan maps to SQL Server time, which only holds values from zero up to just
            // under 24 hours, so longer thresholds cannot be stored here.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "TimeThreshold",
                table: "SensorSettings",
                type: "time",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "DeviceStatus",
                table: "SensorResults",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "EpdResult_Hp10PeakRate",
                table: "SensorResults",
                type: "float",
                nullable: true);

            // datetime2 keeps no time-zone offset, so readers must agree on which zone the stored
            // value is in.
            migrationBuilder.AddColumn<DateTime>(
                name: "EpdResult_Hp10PeakTime",
                table: "SensorResults",
                type: "datetime2",
                nullable: true);

            // tinyint maps to a C# byte, limiting stored values to 0 through 255.
            migrationBuilder.AddColumn<byte>(
                name: "Model",
                table: "SensorResults",
                type: "tinyint",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards any data written to them since Up ran.
            migrationBuilder.DropColumn(
                name: "DmcSettings_IsTelemetryEnabled",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "Hp10DoseWarningThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "TimeThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "DeviceStatus",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "EpdResult_Hp10PeakRate",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "EpdResult_Hp10PeakTime",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Model",
                table: "SensorResults");
        }
    }
}
