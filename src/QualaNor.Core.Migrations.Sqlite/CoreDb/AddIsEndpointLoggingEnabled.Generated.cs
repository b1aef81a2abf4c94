/*
 * Reshapes several flag columns in the SQLite core schema. Up drops the IsEnabled flags of
 * SensorResultCheckCriteria and ReturnChecks and adds nullable telemetry and alarm flags to the
 * sensor tables. It also adds non-null enable and logging flags, defaulting to false, to
 * LabelPrinters and Endpoints, and makes Endpoints.IsAutoCreateSensorsEnabled nullable. Down
 * reverses each step to restore the earlier schema, but it cannot bring back data that Up removed.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddIsEndpointLoggingEnabled : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards their stored values. Down re-creates them empty, so
            // a round trip through Up and Down loses every IsEnabled value in these two tables.
            migrationBuilder.DropColumn(
                name: "IsEnabled",
                table: "SensorResultCheckCriteria");

            migrationBuilder.DropColumn(
                name: "IsEnabled",
                table: "ReturnChecks");

            migrationBuilder.AddColumn<bool>(
                name: "BaseEpdSettings_IsTelemetryEnabled",
                table: "SensorSettings",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "DmcResult_IsTelemetryEnabled",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "IsAlarmed",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // The column is non-null with a default of false, so every existing label printer row
            // gets false when the column is added instead of breaking the NOT NULL rule.
            migrationBuilder.AddColumn<bool>(
                name: "IsEnabled",
                table: "LabelPrinters",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // Only the nullability changes; the SQL type stays INTEGER. SQLite cannot alter a
            // column in place, so the EF Core SQLite provider carries this out by rebuilding the
            // table.
            migrationBuilder.AlterColumn<bool>(
                name: "IsAutoCreateSensorsEnabled",
                table: "Endpoints",
                type: "INTEGER",
                nullable: true,
                oldClrType: typeof(bool),
                oldType: "INTEGER");

            migrationBuilder.AddColumn<bool>(
                name: "IsLoggingEnabled",
                table: "Endpoints",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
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
                name: "IsEnabled",
                table: "LabelPrinters");

            migrationBuilder.DropColumn(
                name: "IsLoggingEnabled",
                table: "Endpoints");

            migrationBuilder.AddColumn<bool>(
                name: "IsEnabled",
                table: "SensorResultCheckCriteria",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "IsEnabled",
                table: "ReturnChecks",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // Restores the NOT NULL rule with false as the column default. The old* arguments
            // describe the nullable shape that Up left behind.
            migrationBuilder.AlterColumn<bool>(
                name: "IsAutoCreateSensorsEnabled",
                table: "Endpoints",
                type: "INTEGER",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "INTEGER",
                oldNullable: true);
        }
    }
}
