/*
 * Adds three tables: ColorBandConfigurations, ColorBands and ColorBandSensorTypeConfigs. Both
 * ColorBands and ColorBandSensorTypeConfigs carry a non-null foreign key to a configuration, and
 * the sensor type configs also point at AssetTypes. ColorBandConfigurations is therefore created
 * first, because both later tables reference it. Down drops those two tables before it for the
 * same reason. Up also indexes every foreign key column and each table's DateSyncModified.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetStateColor : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ID is made the primary key through the two annotations rather than through a
            // PrimaryKey call, so the constraints block lists only foreign keys. DomainId is
            // required but references no table here.
            migrationBuilder.CreateTable(
                name: "ColorBandConfigurations",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ColorBandConfigurations"),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsGradient = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    UnitType = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // CustomerId and FacilityId are nullable. A configuration may leave either one
                    // null, and a null value is not checked against Customers or Facilities.
                    table.ForeignKey(
                        name: "FK_ColorBandConfigurations_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Restrict blocks deleting a Facilities row while a configuration still points
                    // at it. Customers gets the same treatment from the key above.
                    table.ForeignKey(
                        name: "FK_ColorBandConfigurations_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each band row belongs to exactly one configuration through the non-null
            // ColorBandConfigurationId, and holds a Color and a required REAL ThresholdValue.
            // Color is declared with maxLength 9, but SQLite does not enforce lengths on TEXT
            // columns, so that limit is only upheld where the application checks it.
            migrationBuilder.CreateTable(
                name: "ColorBands",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ColorBands"),
                    Color = table.Column<string>(type: "TEXT", maxLength: 9, nullable: true),
                    ColorBandConfigurationId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ThresholdValue = table.Column<double>(type: "REAL", nullable: false)
                },
                constraints: table =>
                {
                    // Restrict means a configuration that still has band rows cannot be deleted.
                    // Its bands have to be removed or repointed first.
                    table.ForeignKey(
                        name: "FK_ColorBands_ColorBandConfigurations_ColorBandConfigurationId",
                        column: x => x.ColorBandConfigurationId,
                        principalTable: "ColorBandConfigurations",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Like the configurations table, each band can also point at a customer and a
                    // facility directly. Both keys are nullable and restricted.
                    table.ForeignKey(
                        name: "FK_ColorBands_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_ColorBands_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Connects a configuration to an AssetTypes row through SensorTypeId, with a
            // MeasurementName. Both foreign key columns are non-null, so each row needs both
            // targets to exist when it is written.
            migrationBuilder.CreateTable(
                name: "ColorBandSensorTypeConfigs",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ColorBandSensorTypeConfigs"),
                    ColorBandConfigurationId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    MeasurementName = table.Column<string>(type: "TEXT", nullable: true),
                    SensorTypeId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // The principal table is AssetTypes, so SensorTypeId holds an AssetTypes ID.
                    // An asset type that is referenced here cannot be deleted.
                    table.ForeignKey(
                        name: "FK_ColorBandSensorTypeConfigs_AssetTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "AssetTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // This second restricted key on configurations is why Down drops
                    // ColorBandSensorTypeConfigs before ColorBandConfigurations.
                    table.ForeignKey(
                        name: "FK_ColorBandSensorTypeConfigs_ColorBandConfigurations_ColorBandConfigurationId",
                        column: x => x.ColorBandConfigurationId,
                        principalTable: "ColorBandConfigurations",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SQLite does not index foreign key columns on its own. Each of these indexes lets
            // lookups by the key, and the restrict checks made on a parent delete, avoid a full
            // table scan.
            migrationBuilder.CreateIndex(
                name: "IX_ColorBandConfigurations_CustomerId",
                table: "ColorBandConfigurations",
                column: "CustomerId");

            // DateSyncModified is indexed on all three tables, so queries that filter or order
            // rows by that column can use an index.
            migrationBuilder.CreateIndex(
                name: "IX_ColorBandConfigurations_DateSyncModified",
                table: "ColorBandConfigurations",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ColorBandConfigurations_FacilityId",
                table: "ColorBandConfigurations",
                column: "FacilityId");

            // Supports finding all bands of one configuration, and the restrict check made when a
            // configuration is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_ColorBands_ColorBandConfigurationId",
                table: "ColorBands",
                column: "ColorBandConfigurationId");

            migrationBuilder.CreateIndex(
                name: "IX_ColorBands_CustomerId",
                table: "ColorBands",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_ColorBands_DateSyncModified",
                table: "ColorBands",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ColorBands_FacilityId",
                table: "ColorBands",
                column: "FacilityId");

            // The same pairing for sensor type configs: one index for the configuration key, and
            // others below for DateSyncModified and SensorTypeId.
            migrationBuilder.CreateIndex(
                name: "IX_ColorBandSensorTypeConfigs_ColorBandConfigurationId",
                table: "ColorBandSensorTypeConfigs",
                column: "ColorBandConfigurationId");

            migrationBuilder.CreateIndex(
                name: "IX_ColorBandSensorTypeConfigs_DateSyncModified",
                table: "ColorBandSensorTypeConfigs",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ColorBandSensorTypeConfigs_SensorTypeId",
                table: "ColorBandSensorTypeConfigs",
                column: "SensorTypeId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Child tables first, then ColorBandConfigurations, so that no restricted foreign key
            // still points at the parent when it is dropped.
            migrationBuilder.DropTable(
                name: "ColorBands");

            migrationBuilder.DropTable(
                name: "ColorBandSensorTypeConfigs");

            migrationBuilder.DropTable(
                name: "ColorBandConfigurations");
        }
    }
}
