/*
 * Rolls the core SQLite schema back from the custom sensor type change: it removes a foreign key,
 * the CustomProviderDefinitions table, an index and three columns, then re-adds
 * MeasurementTypeName to ScenarioMeasurementGroupMeasurands.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

public partial class CustomSensorTypes : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Removed before the SensorTypeId index and column further down, so nothing still
        // references that column when it is dropped.
        migrationBuilder.DropForeignKey(
            name: "FK_ScenarioMeasurementGroupMeasurands_AssetTypes_SensorTypeId",
            table: "ScenarioMeasurementGroupMeasurands");

        migrationBuilder.DropTable(
            name: "CustomProviderDefinitions");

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

        // Comes back nullable with no default, so existing rows hold NULL rather than any earlier
        // values.
        migrationBuilder.AddColumn<string>(
            name: "MeasurementTypeName",
            table: "ScenarioMeasurementGroupMeasurands",
            type: "TEXT",
            nullable: true);
    }
}
