/*
 * Adds telemetry and alarm flags to SensorSettings and SensorResults, makes
 * Endpoints.IsAutoCreateSensorsEnabled nullable, and adds two required flags to Endpoints and
 * DisplaySettings. Down drops the added columns and returns IsAutoCreateSensorsEnabled to NOT
 * NULL.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddIsEndpointLoggingEnabled : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // These three columns are nullable with no default, so rows that exist when Up runs
            // hold NULL in them.
            migrationBuilder.AddColumn<bool>(
                name: "BaseEpdSettings_IsTelemetryEnabled",
                table: "SensorSettings",
                type: "bit",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "DmcResult_IsTelemetryEnabled",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "IsAlarmed",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            // Making the column nullable keeps every current value; only later writes can store
            // NULL.
            migrationBuilder.AlterColumn<bool>(
                name: "IsAutoCreateSensorsEnabled",
                table: "Endpoints",
                type: "bit",
                nullable: true,
                oldClrType: typeof(bool),
                oldType: "bit");

            // The column is NOT NULL with a false default, so existing Endpoints rows read false
            // once it is added.
            migrationBuilder.AddColumn<bool>(
                name: "IsLoggingEnabled",
                table: "Endpoints",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "IsAllowMultipleIssueEnabled",
                table: "DisplaySettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards their values, and running Up again brings them back
            // as NULL or false.
            migrationBuilder.DropColumn(
                name: "BaseEpdSettings_IsTelemetryEnabled",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "DmcResult_IsTelemetryEnabled",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "IsAlarmed",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "IsLoggingEnabled",
                table: "Endpoints");

            migrationBuilder.DropColumn(
                name: "IsAllowMultipleIssueEnabled",
                table: "DisplaySettings");

            // This runs last in Down and restores NOT NULL with a false default. Any NULL stored
            // while the column was nullable conflicts with that constraint.
            migrationBuilder.AlterColumn<bool>(
                name: "IsAutoCreateSensorsEnabled",
                table: "Endpoints",
                type: "bit",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "bit",
                oldNullable: true);
        }
    }
}
