/*
 * Applies one schema change to a SQLite database through Entity Framework Core, with only an Up
 * step. ScenarioMeasurementGroupMeasurands loses its MeasurementTypeName text column and gains a
 * nullable SensorTypeId that references AssetTypes. WidgetConfiguration and AssetTypes each gain a
 * nullable text column, and a new CustomProviderDefinitions table is created with foreign keys to
 * AssetTypes, Customers and Facilities. The steps run in order: columns and the table come first,
 * then their indexes, and the foreign key on the existing table comes last.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260925101025_CustomSensorTypes")]
    public partial class CustomSensorTypes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values. Nothing copies them into the
            // SensorTypeId column added below, so every existing row starts with SensorTypeId set
            // to NULL.
            migrationBuilder.DropColumn(
                name: "MeasurementTypeName",
                table: "ScenarioMeasurementGroupMeasurands");

            // The column is nullable and has no default, so existing widget rows get NULL.
            migrationBuilder.AddColumn<string>(
                name: "BackgroundColorRgba",
                table: "WidgetConfiguration",
                type: "TEXT",
                nullable: true);

            // This is a BLOB key column, nullable so that existing rows can take NULL. Its foreign
            // key to AssetTypes is added only at the end of Up.
            migrationBuilder.AddColumn<byte[]>(
                name: "SensorTypeId",
                table: "ScenarioMeasurementGroupMeasurands",
                type: "BLOB",
                nullable: true);

            // This holds JSON as plain text on each AssetTypes row. Existing rows get NULL, and
            // the database does not check the content.
            migrationBuilder.AddColumn<string>(
                name: "CustomMeasurementConfigurationJSON",
                table: "AssetTypes",
                type: "TEXT",
                nullable: true);

            // CustomerId is NOT NULL and SensorTypeId nullable here, the other way round from the
            // model: CustomProviderDefinitionNullability gives them the model's nullability.
            migrationBuilder.CreateTable(
                name: "CustomProviderDefinitions",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    CreationDate = table.Column<TimeSpan>(type: "TEXT", nullable: false),
                    AssetApiServiceProviderClass = table.Column<string>(type: "TEXT", nullable: true),
                    SortOrder = table.Column<int>(type: "INTEGER", nullable: false),
                    IsSystemDefault = table.Column<bool>(type: "INTEGER", nullable: false),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateLastModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateClosed = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    EnterpriseId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    JsonData = table.Column<string>(type: "TEXT", nullable: true),
                    Rowguid = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Tags = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SensorTypeId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // The key is the BLOB ID column. Rowguid is also required, but it has no key
                    // or unique index here.
                    table.PrimaryKey("PK_CustomProviderDefinitions", x => x.ID);
                    // Restrict makes deleting an AssetTypes row fail while a definition still
                    // points at it. Rows with a NULL SensorTypeId are not checked.
                    table.ForeignKey(
                        name: "FK_CustomProviderDefinitions_AssetTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "AssetTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // CustomerId is NOT NULL, so each row inserted into the new table must name an
                    // existing Customers row.
                    table.ForeignKey(
                        name: "FK_CustomProviderDefinitions_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // FacilityId is nullable, so a definition may have no facility. EnterpriseId
                    // has no foreign key at all.
                    table.ForeignKey(
                        name: "FK_CustomProviderDefinitions_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This index lets lookups by sensor type, and the Restrict check on AssetTypes
            // deletes, avoid a full table scan.
            migrationBuilder.CreateIndex(
                name: "IX_ScenarioMeasurementGroupMeasurands_SensorTypeId",
                table: "ScenarioMeasurementGroupMeasurands",
                column: "SensorTypeId");

            // This indexes the required CustomerId column, which is used by the Customers foreign
            // key.
            migrationBuilder.CreateIndex(
                name: "IX_CustomProviderDefinitions_CustomerId",
                table: "CustomProviderDefinitions",
                column: "CustomerId");

            // DateSyncModified is not a key. The index serves queries that filter or sort by this
            // TEXT timestamp, which compare as strings.
            migrationBuilder.CreateIndex(
                name: "IX_CustomProviderDefinitions_DateSyncModified",
                table: "CustomProviderDefinitions",
                column: "DateSyncModified");

            // This indexes the nullable FacilityId used by the Facilities foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_CustomProviderDefinitions_FacilityId",
                table: "CustomProviderDefinitions",
                column: "FacilityId");

            // This indexes SensorTypeId on the new table, matching its AssetTypes foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_CustomProviderDefinitions_SensorTypeId",
                table: "CustomProviderDefinitions",
                column: "SensorTypeId");

            // This must follow the AddColumn for SensorTypeId. SQLite cannot add a constraint to
            // an existing table with ALTER TABLE, so the EF Core SQLite provider rebuilds the
            // table to apply it.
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
