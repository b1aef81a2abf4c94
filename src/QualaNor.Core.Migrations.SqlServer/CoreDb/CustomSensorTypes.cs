/*
 * Reverses a SQL Server schema change by dropping the custom provider definitions table and the
 * added widget, measurand and asset-type columns, then restoring a free-text measurement type
 * column.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
public partial class CustomSensorTypes : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropped first because SQL Server rejects dropping SensorTypeId while a foreign key still
        // references it.
        migrationBuilder.DropForeignKey(
            name: "FK_ScenarioMeasurementGroupMeasurands_AssetTypes_SensorTypeId",
            table: "ScenarioMeasurementGroupMeasurands");

        migrationBuilder.DropTable(
            name: "CustomProviderDefinitions");

        // The index on SensorTypeId must also go before that column can be dropped.
        migrationBuilder.DropIndex(
            name: "IX_ScenarioMeasurementGroupMeasurands_SensorTypeId",
            table: "ScenarioMeasurementGroupMeasurands");

        migrationBuilder.DropColumn(
            name: "BackgroundColorRgba",
            table: "WidgetConfiguration");

        migrationBuilder.DropColumn(
            name: "SensorTypeId",
            table: "ScenarioMeasurementGroupMeasurands");

        migrationBuilder.DropColumn(
            name: "CustomMeasurementConfigurationJSON",
            table: "AssetTypes");

        // Restored as nullable with no default, so existing rows get null.
        migrationBuilder.AddColumn<string>(
            name: "MeasurementTypeName",
            table: "ScenarioMeasurementGroupMeasurands",
            type: "nvarchar(max)",
            nullable: true);
    }
}
