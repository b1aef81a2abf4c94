/*
 * Adds activity tracking to Assets and three tables: AssetStates, AssetStateRelationships linking
 * assets to states, and SensorStates holding at most one row per asset. Up creates AssetStates
 * before AssetStateRelationships because the relationship table's StateId foreign key needs it in
 * place. Every foreign key uses Restrict, so an asset or state that is still referenced cannot be
 * deleted. Each new table is indexed on DateSyncModified and on its foreign key columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetStates : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable REAL, so existing asset rows get null for Activity.
            migrationBuilder.AddColumn<double>(
                name: "Activity",
                table: "Assets",
                type: "REAL",
                nullable: true);

            // ActivityDate is nullable but has a default. Rows already in Assets when the column
            // is added get "0001-01-01 00:00:00+00:00" rather than null, and later inserts that
            // omit the column get the same text.
            migrationBuilder.AddColumn<string>(
                name: "ActivityDate",
                table: "Assets",
                type: "TEXT",
                nullable: true,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // AssetStates has no foreign keys of its own. Its IsDefault and PreventsUse flags are
            // required INTEGER columns, the form SQLite uses for bool values. Color is declared
            // with maxLength 9, which SQLite does not enforce.
            migrationBuilder.CreateTable(
                name: "AssetStates",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_AssetStates"),
                    Color = table.Column<string>(type: "TEXT", maxLength: 9, nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    IsDefault = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Message = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    PreventsUse = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                });

            // SensorStates keeps an IsIdle flag for the Assets row named by SensorId. The unique
            // index created at the end of Up limits each asset to one such row.
            migrationBuilder.CreateTable(
                name: "SensorStates",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_SensorStates"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsIdle = table.Column<bool>(type: "INTEGER", nullable: false),
                    SensorId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // SensorId references Assets, not a separate sensors table. Restrict blocks
                    // deleting an asset that still has a sensor state row.
                    table.ForeignKey(
                        name: "FK_SensorStates_Assets_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each row pairs one asset with one state, and both keys are required. No unique index
            // covers (AssetId, StateId), so the schema itself accepts the same pair more than
            // once.
            migrationBuilder.CreateTable(
                name: "AssetStateRelationships",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_AssetStateRelationships"),
                    AssetId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    StateId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // Restrict on StateId: a state that any relationship row still uses cannot be
                    // deleted.
                    table.ForeignKey(
                        name: "FK_AssetStateRelationships_AssetStates_StateId",
                        column: x => x.StateId,
                        principalTable: "AssetStates",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The AssetId key works the same way for Assets.
                    table.ForeignKey(
                        name: "FK_AssetStateRelationships_Assets_AssetId",
                        column: x => x.AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // These two indexes serve lookups from either side of the link: states of an asset,
            // and assets in a state.
            migrationBuilder.CreateIndex(
                name: "IX_AssetStateRelationships_AssetId",
                table: "AssetStateRelationships",
                column: "AssetId");

            migrationBuilder.CreateIndex(
                name: "IX_AssetStateRelationships_DateSyncModified",
                table: "AssetStateRelationships",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_AssetStateRelationships_StateId",
                table: "AssetStateRelationships",
                column: "StateId");

            migrationBuilder.CreateIndex(
                name: "IX_AssetStates_DateSyncModified",
                table: "AssetStates",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SensorStates_DateSyncModified",
                table: "SensorStates",
                column: "DateSyncModified");

            // Unique on SensorId: a second SensorStates row for an asset that already has one is
            // rejected, so updates must change the existing row.
            migrationBuilder.CreateIndex(
                name: "IX_SensorStates_SensorId",
                table: "SensorStates",
                column: "SensorId",
                unique: true);
        }
    }
}
