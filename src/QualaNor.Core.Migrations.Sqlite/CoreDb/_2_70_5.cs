/*
 * Moves the SQLite core database schema forward and back for one model step through an Entity
 * Framework Core migration bound to CoreDbContext. Up adds columns to five existing tables,
 * creates a new sensor reference table, indexes the new center point columns and the new table's
 * DateSyncModified, and then links both center point columns to ReferencePoints. Down undoes these
 * steps in reverse dependency order: foreign keys first, then the new table, then indexes, then
 * columns.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional
#pragma warning disable CA1861 // Avoid constant arrays as arguments

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260423190252_2_70_5")]
    public partial class _2_70_5 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite rejects adding a NOT NULL column without a default, so rows already in
            // SyncQueue all get InsertOrder 0 until the application writes a real value.
            migrationBuilder.AddColumn<long>(
                name: "InsertOrder",
                table: "SyncQueue",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0L);

            // Existing scenario points take the 1.0 default, so each one starts with a 1 km radius
            // rather than zero.
            migrationBuilder.AddColumn<double>(
                name: "HotZoneRadiusKm",
                table: "ScenarioPoints",
                type: "REAL",
                nullable: false,
                defaultValue: 1.0);

            // Existing measurement groups get SensorMode 0. The meaning of 0 is defined in the
            // model, not here.
            migrationBuilder.AddColumn<int>(
                name: "SensorMode",
                table: "ScenarioMeasurementGroups",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // This column is nullable, so existing sample points keep NULL and need no default. It
            // is linked to ReferencePoints.ID further down.
            migrationBuilder.AddColumn<byte[]>(
                name: "CenterPointId",
                table: "SamplePoints",
                type: "BLOB",
                nullable: true);

            // This and DistanceFromCenterKm are nullable, so rows without a center point can leave
            // both empty.
            migrationBuilder.AddColumn<double>(
                name: "DegreesFromCenter",
                table: "SamplePoints",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "DistanceFromCenterKm",
                table: "SamplePoints",
                type: "REAL",
                nullable: true);

            // Assets get the same nullable center point link as SamplePoints, indexed and given a
            // foreign key further down.
            migrationBuilder.AddColumn<byte[]>(
                name: "CenterPointId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            // The table starts empty, so its NOT NULL columns without defaults, such as IsDeleted,
            // apply only to future inserts. Inserts that omit the sync dates get the fixed text
            // default.
            migrationBuilder.CreateTable(
                name: "ScenarioMeasurementGroupSensorReferences",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ScenarioMeasurementGroupReference = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SensorReference = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncUploaded = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncProcessed = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    CreatorReference = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ModifierReference = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Annotation = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Only ID is constrained here. Neither reference column gets a foreign key or
                    // an index in this migration.
                    table.PrimaryKey("PK_ScenarioMeasurementGroupSensorReferences", x => x.ID);
                });

            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_CenterPointId",
                table: "SamplePoints",
                column: "CenterPointId");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_CenterPointId",
                table: "Assets",
                column: "CenterPointId");

            // Indexes the modification date so lookups by DateSyncModified on this table need not
            // scan every row.
            migrationBuilder.CreateIndex(
                name: "IX_ScenarioMeasurementGroupSensorReferences_DateSyncModified",
                table: "ScenarioMeasurementGroupSensorReferences",
                column: "DateSyncModified");

            // These two foreign keys come last in Up, after the columns and indexes they depend on
            // exist. SQLite's ALTER TABLE cannot add a constraint to an existing table.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_ReferencePoints_CenterPointId",
                table: "Assets",
                column: "CenterPointId",
                principalTable: "ReferencePoints",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_SamplePoints_ReferencePoints_CenterPointId",
                table: "SamplePoints",
                column: "CenterPointId",
                principalTable: "ReferencePoints",
                principalColumn: "ID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys are dropped before anything else so the CenterPointId columns are no
            // longer constrained when they are removed below.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_ReferencePoints_CenterPointId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_SamplePoints_ReferencePoints_CenterPointId",
                table: "SamplePoints");

            migrationBuilder.DropTable(
                name: "ScenarioMeasurementGroupSensorReferences");

            // Indexes must be gone before their columns are dropped, because SQLite refuses to
            // drop an indexed column.
            migrationBuilder.DropIndex(
                name: "IX_SamplePoints_CenterPointId",
                table: "SamplePoints");

            migrationBuilder.DropIndex(
                name: "IX_Assets_CenterPointId",
                table: "Assets");

            // Dropping these columns discards any values written since Up ran, so a later Up
            // starts again from the defaults.
            migrationBuilder.DropColumn(
                name: "InsertOrder",
                table: "SyncQueue");

            migrationBuilder.DropColumn(
                name: "HotZoneRadiusKm",
                table: "ScenarioPoints");

            migrationBuilder.DropColumn(
                name: "SensorMode",
                table: "ScenarioMeasurementGroups");

            migrationBuilder.DropColumn(
                name: "CenterPointId",
                table: "SamplePoints");

            migrationBuilder.DropColumn(
                name: "DegreesFromCenter",
                table: "SamplePoints");

            migrationBuilder.DropColumn(
                name: "DistanceFromCenterKm",
                table: "SamplePoints");

            // This is the last of the column drops. It runs only after the foreign key and index
            // on this column have already been removed above.
            migrationBuilder.DropColumn(
                name: "CenterPointId",
                table: "Assets");
        }
    }
}
