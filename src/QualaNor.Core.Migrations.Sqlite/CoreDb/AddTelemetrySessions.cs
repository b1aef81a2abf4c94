/*
 * Creates two SQLite tables, one for telemetry sessions and one for link rows that each join an
 * asset to a session, then indexes their foreign-key and sync-timestamp columns. TelemetrySessions
 * is created first because the link table's foreign key points at it. The indexes are built only
 * after both tables exist. Identifiers are stored as BLOB, timestamps as TEXT and the boolean as
 * INTEGER, because SQLite has no native GUID, date or boolean column types.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;
using QualaNor.Core.Database;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250117125427_AddTelemetrySessions")]
    public partial class AddTelemetrySessions : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // CustomerId, FacilityId and ZoneId are nullable, so a session may exist with no
            // customer, facility or zone. The non-null timestamp columns default to the earliest
            // offset date as text when an insert omits them. SessionModeStrategy is non-null with
            // no default, so every insert must supply it.
            migrationBuilder.CreateTable(name: "TelemetrySessions", columns: (ColumnsBuilder table) => new
            {
                ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                SessionStart = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                SessionEnd = table.Column<string>(type: "TEXT", nullable: true),
                CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                LogDateTime = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                SyncID = table.Column<byte[]>(type: "BLOB", nullable: true),
                FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                IsUserOrientated = table.Column<bool>(type: "INTEGER", nullable: false),
                SyncGuid = table.Column<string>(type: "TEXT", nullable: true),
                SessionModeStrategy = table.Column<byte[]>(type: "BLOB", nullable: false),
                ZoneId = table.Column<byte[]>(type: "BLOB", nullable: true),
                SessionSafetyMarginValue = table.Column<byte[]>(type: "BLOB", nullable: true)
            }, constraints: table =>
            {
                // The primary key makes ID unique per session; BLOB keys compare byte by byte, so
                // the same identifier written in a different byte order counts as a different key.
                table.PrimaryKey("PK_TelemetrySessions", x => x.ID);
                // With Restrict, deleting a customer fails while any session still references it.
                // A null CustomerId is not checked against Customers.
                table.ForeignKey(
                    name: "FK_TelemetrySessions_Customers_CustomerId",
                    column: x => x.CustomerId,
                    principalTable: "Customers",
                    principalColumn: "ID",
                    onDelete: ReferentialAction.Restrict);
                // Same Restrict rule for facilities: a facility row cannot be removed while
                // sessions point at it.
                table.ForeignKey(
                    name: "FK_TelemetrySessions_Facilities_FacilityId",
                    column: x => x.FacilityId,
                    principalTable: "Facilities",
                    principalColumn: "ID",
                    onDelete: ReferentialAction.Restrict);
                // The zone reference targets the issuereturn_Zones table, which must already exist
                // when this migration runs or table creation fails.
                table.ForeignKey(
                    name: "FK_TelemetrySessions_issuereturn_Zones_ZoneId",
                    column: x => x.ZoneId,
                    principalTable: "issuereturn_Zones",
                    principalColumn: "ID",
                    onDelete: ReferentialAction.Restrict);
            });

            // AssetId and TelemetrySessionId are both required, so every link row names exactly
            // one asset and one session. Nothing here makes that pair unique, so the same asset
            // can be linked to the same session more than once.
            migrationBuilder.CreateTable(name: "AssetTelemetrySessionRelationships", columns: (ColumnsBuilder table) => new
            {
                ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                AssetId = table.Column<byte[]>(type: "BLOB", nullable: false),
                TelemetrySessionId = table.Column<byte[]>(type: "BLOB", nullable: false),
                LogDateTime = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                SyncID = table.Column<byte[]>(type: "BLOB", nullable: true),
                SessionRelationship = table.Column<byte[]>(type: "BLOB", nullable: true),
                IsUserOrientated = table.Column<bool>(type: "INTEGER", nullable: false),
                SyncGuid = table.Column<string>(type: "TEXT", nullable: true)
            }, constraints: table =>
            {
                // The link row has its own ID key rather than a composite key on the asset and
                // session columns.
                table.PrimaryKey("PK_AssetTelemetrySessionRelationships", x => x.ID);
                // Deleting an asset is refused while link rows still reference it.
                table.ForeignKey(
                    name: "FK_AssetTelemetrySessionRelationships_Assets_AssetId",
                    column: x => x.AssetId,
                    principalTable: "Assets",
                    principalColumn: "ID",
                    onDelete: ReferentialAction.Restrict);
                // Deleting a session is refused while link rows still reference it, so the links
                // have to be removed before the session.
                table.ForeignKey(
                    name: "FK_AssetTelemetrySessionRelationships_TelemetrySessions_TelemetrySessionId",
                    column: x => x.TelemetrySessionId,
                    principalTable: "TelemetrySessions",
                    principalColumn: "ID",
                    onDelete: ReferentialAction.Restrict);
            });

            // Indexing the foreign-key columns speeds up joins and lets the Restrict checks find
            // child rows without scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTelemetrySessionRelationships_AssetId",
                table: "AssetTelemetrySessionRelationships",
                column: "AssetId");

            // DateSyncModified is stored as TEXT, so this index orders values as strings; that
            // order matches time order only while every value is written in the same format and
            // offset.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTelemetrySessionRelationships_DateSyncModified",
                table: "AssetTelemetrySessionRelationships",
                column: "DateSyncModified");

            // This index serves lookups of all assets linked to a given session.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTelemetrySessionRelationships_TelemetrySessionId",
                table: "AssetTelemetrySessionRelationships",
                column: "TelemetrySessionId");

            // Supports the Restrict check when a customer is deleted and filtering sessions by
            // customer.
            migrationBuilder.CreateIndex(
                name: "IX_TelemetrySessions_CustomerId",
                table: "TelemetrySessions",
                column: "CustomerId");

            // Same sync-timestamp index as on the link table, with the same text-ordering rule.
            migrationBuilder.CreateIndex(
                name: "IX_TelemetrySessions_DateSyncModified",
                table: "TelemetrySessions",
                column: "DateSyncModified");

            // Supports facility deletes and filtering sessions by facility.
            migrationBuilder.CreateIndex(
                name: "IX_TelemetrySessions_FacilityId",
                table: "TelemetrySessions",
                column: "FacilityId");

            // Supports zone deletes and filtering sessions by zone; null ZoneId values are still
            // stored in the index.
            migrationBuilder.CreateIndex(
                name: "IX_TelemetrySessions_ZoneId",
                table: "TelemetrySessions",
                column: "ZoneId");
        }
    }
}
