/*
 * Reshapes the telemetry session schema in one step and undoes it in reverse. Up removes four
 * session columns from TelemetrySessions and the SessionRelationship column from
 * AssetTelemetrySessionRelationships, then adds a nullable InitialMeasurementJson text column
 * there. It also creates the SamplePointMeasurements table, which is tied to Assets through
 * SensorId, along with three single-column indexes. Down drops the new table and column and
 * re-creates the removed columns with the same names and types. Their earlier values are not
 * brought back.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetTelemetrySessionInitialMeasurementJson : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards whatever they held. EF Core's SQLite provider may
            // carry out a column drop by rebuilding the table and copying the remaining columns.
            // Down re-adds the columns, but they hold only NULL or the defaults given there.
            migrationBuilder.DropColumn(
                name: "SessionEnd",
                table: "TelemetrySessions");

            migrationBuilder.DropColumn(
                name: "SessionModeStrategy",
                table: "TelemetrySessions");

            migrationBuilder.DropColumn(
                name: "SessionSafetyMarginValue",
                table: "TelemetrySessions");

            migrationBuilder.DropColumn(
                name: "SessionStart",
                table: "TelemetrySessions");

            // This column lives on the relationship table, not on TelemetrySessions. Down restores
            // it there as a nullable BLOB.
            migrationBuilder.DropColumn(
                name: "SessionRelationship",
                table: "AssetTelemetrySessionRelationships");

            // The column is nullable, so rows that already exist simply get NULL and no default
            // value is needed.
            migrationBuilder.AddColumn<string>(
                name: "InitialMeasurementJson",
                table: "AssetTelemetrySessionRelationships",
                type: "TEXT",
                nullable: true);

            // The non-null date columns default to the text "0001-01-01 00:00:00+00:00". An insert
            // that leaves any of them out stores that minimum date rather than failing the NOT
            // NULL rule.
            migrationBuilder.CreateTable(
                name: "SamplePointMeasurements",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    SampleNumber = table.Column<string>(type: "TEXT", nullable: true),
                    SamplePointId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SensorId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Timestamp = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SamplePointMeasurements", x => x.ID);
                    // With Restrict, deleting an Assets row fails while any measurement still
                    // points at it through SensorId. SamplePointId is indexed but has no foreign
                    // key here, so its values are not checked against another table.
                    table.ForeignKey(
                        name: "FK_SamplePointMeasurements_Assets_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each of the three indexes covers a single column, so lookups filtered by
            // DateSyncModified, SamplePointId or SensorId can avoid a full table scan.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePointMeasurements_DateSyncModified",
                table: "SamplePointMeasurements",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePointMeasurements_SamplePointId",
                table: "SamplePointMeasurements",
                column: "SamplePointId");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePointMeasurements_SensorId",
                table: "SamplePointMeasurements",
                column: "SensorId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the new table first. Its measurement rows are lost along with the table.
            migrationBuilder.DropTable(
                name: "SamplePointMeasurements");

            migrationBuilder.DropColumn(
                name: "InitialMeasurementJson",
                table: "AssetTelemetrySessionRelationships");

            migrationBuilder.AddColumn<string>(
                name: "SessionEnd",
                table: "TelemetrySessions",
                type: "TEXT",
                nullable: true);

            // SessionModeStrategy comes back as NOT NULL. The empty byte array default gives every
            // existing session a value, which the column rule requires when it is re-added.
            migrationBuilder.AddColumn<byte[]>(
                name: "SessionModeStrategy",
                table: "TelemetrySessions",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            migrationBuilder.AddColumn<byte[]>(
                name: "SessionSafetyMarginValue",
                table: "TelemetrySessions",
                type: "BLOB",
                nullable: true);

            // SessionStart is also re-added as NOT NULL, so existing rows receive the minimum-date
            // text instead of their original start times.
            migrationBuilder.AddColumn<string>(
                name: "SessionStart",
                table: "TelemetrySessions",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<byte[]>(
                name: "SessionRelationship",
                table: "AssetTelemetrySessionRelationships",
                type: "BLOB",
                nullable: true);
        }
    }
}
