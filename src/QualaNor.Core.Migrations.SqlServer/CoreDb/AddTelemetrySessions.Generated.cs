/*
 * Creates a TelemetrySessions table and a link table, AssetTelemetrySessionRelationships, that
 * joins assets to sessions, then indexes both. The order in Up matters: TelemetrySessions must
 * exist before the link table can declare a foreign key to it, and the indexes come after both
 * tables. Every foreign key here uses Restrict, so a referenced customer, facility, zone, asset or
 * session row cannot be deleted while a row in these tables still points to it. Up also gives an
 * existing DisplaySettings column a database default.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddTelemetrySessions : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The type stays bit and the column stays non-null; the only change is a database
            // default of false, so an insert that leaves out IsTransferTerminal stores false
            // instead of failing.
            migrationBuilder.AlterColumn<bool>(
                name: "IsTransferTerminal",
                table: "DisplaySettings",
                type: "bit",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "bit");

            // The table starts empty, so the 0001-01-01 offset-zero defaults only fill the
            // non-null date columns for inserts that leave them out. DateDeleted and DateEnded
            // stay null until they are set. CustomerId, FacilityId and ZoneId are nullable, so a
            // session may exist without any of them. DomainId is required but gets no foreign key
            // in this migration.
            migrationBuilder.CreateTable(
                name: "TelemetrySessions",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateEnded = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateStarted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ZoneId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // ID is a Guid with no database default, so every insert must supply it.
                    table.PrimaryKey("PK_TelemetrySessions", x => x.ID);
                    // A null CustomerId is allowed and is not checked. A non-null value must match
                    // Customers.ID, and that customer cannot then be deleted.
                    table.ForeignKey(
                        name: "FK_TelemetrySessions_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Facility links follow the same rule: they are optional, but once set they
                    // block deleting the facility.
                    table.ForeignKey(
                        name: "FK_TelemetrySessions_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The principal table is named issuereturn_Zones, and the constraint name
                    // includes that full table name.
                    table.ForeignKey(
                        name: "FK_TelemetrySessions_issuereturn_Zones_ZoneId",
                        column: x => x.ZoneId,
                        principalTable: "issuereturn_Zones",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Both AssetId and TelemetrySessionId are non-null, so every link row names exactly
            // one asset and one session. Only ID is unique, so nothing here stops the same asset
            // and session pair from being stored twice.
            migrationBuilder.CreateTable(
                name: "AssetTelemetrySessionRelationships",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AssetId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    TelemetrySessionId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // The key is the row's own ID, not the (AssetId, TelemetrySessionId) pair.
                    table.PrimaryKey("PK_AssetTelemetrySessionRelationships", x => x.ID);
                    // Because of Restrict, an asset that has link rows cannot be deleted until
                    // those rows are removed.
                    table.ForeignKey(
                        name: "FK_AssetTelemetrySessionRelationships_Assets_AssetId",
                        column: x => x.AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Deleting a session likewise needs its link rows removed first. This key can
                    // only be declared because TelemetrySessions was created above.
                    table.ForeignKey(
                        name: "FK_AssetTelemetrySessionRelationships_TelemetrySessions_TelemetrySessionId",
                        column: x => x.TelemetrySessionId,
                        principalTable: "TelemetrySessions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SQL Server does not index foreign key columns on its own, so this and the later
            // foreign key indexes are added explicitly. This one serves lookups of sessions by
            // asset.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTelemetrySessionRelationships_AssetId",
                table: "AssetTelemetrySessionRelationships",
                column: "AssetId");

            // This index supports range and ordering queries on DateSyncModified in the link
            // table.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTelemetrySessionRelationships_DateSyncModified",
                table: "AssetTelemetrySessionRelationships",
                column: "DateSyncModified");

            // This index serves lookups of assets by session, and it also speeds up the Restrict
            // check when a session is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTelemetrySessionRelationships_TelemetrySessionId",
                table: "AssetTelemetrySessionRelationships",
                column: "TelemetrySessionId");

            // This indexes the nullable CustomerId; rows with a null value are included in the
            // index.
            migrationBuilder.CreateIndex(
                name: "IX_TelemetrySessions_CustomerId",
                table: "TelemetrySessions",
                column: "CustomerId");

            // This matches the DateSyncModified index on the link table, so both new tables can be
            // queried by sync modification time.
            migrationBuilder.CreateIndex(
                name: "IX_TelemetrySessions_DateSyncModified",
                table: "TelemetrySessions",
                column: "DateSyncModified");

            // This index backs the facility foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_TelemetrySessions_FacilityId",
                table: "TelemetrySessions",
                column: "FacilityId");

            // This index backs the zone foreign key and is the last step of Up.
            migrationBuilder.CreateIndex(
                name: "IX_TelemetrySessions_ZoneId",
                table: "TelemetrySessions",
                column: "ZoneId");
        }
    }
}
