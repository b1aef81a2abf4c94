/*
 * Creates SystemAlertLevels and SystemAlerts, where each alert must name one level through
 * AlertLevelId and may name a customer and a facility. It also gives
 * DisplaySettings.IsTransferTerminal a default of false. Levels are created before alerts because
 * alerts hold a foreign key to them. Both new tables carry created, modified, deleted and sync
 * timestamp columns, and the indexes cover every foreign key and both DateSyncModified columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddSurveySystem : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column stays a required INTEGER flag and only its default changes, so an insert
            // that omits it stores 0. SQLite cannot alter a column in place, so the provider
            // rebuilds DisplaySettings and copies its rows across.
            migrationBuilder.AlterColumn<bool>(
                name: "IsTransferTerminal",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "INTEGER");

            // These two tables declare their key with table.PrimaryKey rather than through
            // annotations. SQLite does not enforce the maxLength of 9 on Color, and Priority is a
            // required integer.
            migrationBuilder.CreateTable(
                name: "SystemAlertLevels",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Color = table.Column<string>(type: "TEXT", maxLength: 9, nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Priority = table.Column<int>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // SystemAlerts.AlertLevelId refers to this ID.
                    table.PrimaryKey("PK_SystemAlertLevels", x => x.ID);
                });

            // DateStarted is required with the minimum timestamp default, while DateEnded is
            // nullable, so an alert stored without an end reads NULL there.
            migrationBuilder.CreateTable(
                name: "SystemAlerts",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    AlertLevelId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateEnded = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateStarted = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Message = table.Column<string>(type: "TEXT", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SystemAlerts", x => x.ID);
                    // The customer and facility links are optional. When one is set, Restrict
                    // blocks deleting that customer or facility while an alert still refers to it.
                    table.ForeignKey(
                        name: "FK_SystemAlerts_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_SystemAlerts_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // AlertLevelId is required, and Restrict keeps a level from being deleted
                    // while any alert uses it, so those alerts must be removed or moved to another
                    // level first.
                    table.ForeignKey(
                        name: "FK_SystemAlerts_SystemAlertLevels_AlertLevelId",
                        column: x => x.AlertLevelId,
                        principalTable: "SystemAlertLevels",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SQLite indexes no foreign key column by itself, so AlertLevelId, CustomerId and
            // FacilityId each get an index below, and DateSyncModified is indexed on both tables.
            migrationBuilder.CreateIndex(
                name: "IX_SystemAlertLevels_DateSyncModified",
                table: "SystemAlertLevels",
                column: "DateSyncModified");

            // With this index, deleting a level can check for alerts that use it without scanning
            // SystemAlerts.
            migrationBuilder.CreateIndex(
                name: "IX_SystemAlerts_AlertLevelId",
                table: "SystemAlerts",
                column: "AlertLevelId");

            migrationBuilder.CreateIndex(
                name: "IX_SystemAlerts_CustomerId",
                table: "SystemAlerts",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_SystemAlerts_DateSyncModified",
                table: "SystemAlerts",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SystemAlerts_FacilityId",
                table: "SystemAlerts",
                column: "FacilityId");
        }
    }
}
