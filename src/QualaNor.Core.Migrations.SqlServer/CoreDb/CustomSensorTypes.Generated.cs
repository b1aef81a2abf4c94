/*
 * Moves the SQL Server schema forward for custom sensor types. Up caps three string type columns
 * at fixed lengths and adds a nullable column to AssetTypes. It then creates
 * ColorBandSensorTypeConfigs, which links an asset type to a color band configuration, indexes
 * that table, and ties two existing tables to AssetTypes with foreign keys.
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
    [Migration("20260925101056_CustomSensorTypes")]
    public partial class CustomSensorTypes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Shrinking nvarchar(max) to nvarchar(34) makes SQL Server check the existing rows.
            // The ALTER fails if any stored value is longer than 34 characters, or is null, since
            // the column is also declared non-null.
            migrationBuilder.AlterColumn<string>(
                name: "SensorSettingsType",
                table: "SensorSettings",
                type: "nvarchar(34)",
                maxLength: 34,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // The same rule applies with a 21-character cap on SensorResults.
            migrationBuilder.AlterColumn<string>(
                name: "SensorResultType",
                table: "SensorResults",
                type: "nvarchar(21)",
                maxLength: 21,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // The same rule applies with a 34-character cap on SensorMoveCriteria.
            migrationBuilder.AlterColumn<string>(
                name: "AssetMoveCriterionType",
                table: "SensorMoveCriteria",
                type: "nvarchar(34)",
                maxLength: 34,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // The column is nullable with no default, so every existing asset type gets null and
            // code reading it must handle a missing value.
            migrationBuilder.AddColumn<string>(
                name: "CustomMeasurementConfigurationJSON",
                table: "AssetTypes",
                type: "nvarchar(max)",
                nullable: true);

            // The four non-null date columns default to year 1 at zero offset, the DateTimeOffset
            // minimum, so a row inserted without them gets that value instead of failing. Only
            // DateDeleted, MeasurementName and the two sync source IDs may be null.
            migrationBuilder.CreateTable(
                name: "ColorBandSensorTypeConfigs",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ColorBandConfigurationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    MeasurementName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SensorTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The GUID key has no database-side default, so the inserting code must set
                    // ID.
                    table.PrimaryKey("PK_ColorBandSensorTypeConfigs", x => x.ID);
                    // SensorTypeId points at AssetTypes.ID. With Restrict, an asset type cannot be
                    // deleted while any config row still references it.
                    table.ForeignKey(
                        name: "FK_ColorBandSensorTypeConfigs_AssetTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "AssetTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Both foreign key columns are non-null, so every config row names one asset
                    // type and one color band configuration. Restrict blocks deleting either of
                    // them.
                    table.ForeignKey(
                        name: "FK_ColorBandSensorTypeConfigs_ColorBandConfigurations_ColorBandConfigurationId",
                        column: x => x.ColorBandConfigurationId,
                        principalTable: "ColorBandConfigurations",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Indexes on the two foreign key columns let joins and the Restrict check find
            // referencing rows without scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_ColorBandSensorTypeConfigs_ColorBandConfigurationId",
                table: "ColorBandSensorTypeConfigs",
                column: "ColorBandConfigurationId");

            // This index supports filtering or ordering rows by DateSyncModified.
            migrationBuilder.CreateIndex(
                name: "IX_ColorBandSensorTypeConfigs_DateSyncModified",
                table: "ColorBandSensorTypeConfigs",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ColorBandSensorTypeConfigs_SensorTypeId",
                table: "ColorBandSensorTypeConfigs",
                column: "SensorTypeId");

            // Adding a foreign key to a table that already has data makes SQL Server check every
            // row. The step fails if any non-null CustomProviderDefinitions.SensorTypeId has no
            // matching AssetTypes.ID.
            migrationBuilder.AddForeignKey(
                name: "FK_CustomProviderDefinitions_AssetTypes_SensorTypeId",
                table: "CustomProviderDefinitions",
                column: "SensorTypeId",
                principalTable: "AssetTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // The same check applies to ScenarioMeasurementGroupMeasurands. Its rows also block
            // deleting the asset type they reference.
            migrationBuilder.AddForeignKey(
                name: "FK_ScenarioMeasurementGroupMeasurands_AssetTypes_SensorTypeId",
                table: "ScenarioMeasurementGroupMeasurands",
                column: "SensorTypeId",
                principalTable: "AssetTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
