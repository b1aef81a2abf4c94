/*
 * Introduces asset states. AssetStates holds named states with a color, message, default flag and
 * a PreventsUse flag, and AssetStateRelationships links one asset to one state through two
 * required foreign keys. SensorStates separately keeps an idle flag for a sensor, where the sensor
 * is a row in Assets. Up also adds a nullable ActivityDate to Assets, and creates AssetStates
 * before AssetStateRelationships because the relationship table's foreign key needs its target
 * table to already exist.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetStates : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable with a default: an insert that leaves ActivityDate out gets the minimum
            // DateTimeOffset, 0001-01-01 at offset zero, while an explicit NULL is still accepted.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "ActivityDate",
                table: "Assets",
                type: "datetimeoffset",
                nullable: true,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // AssetStates has no foreign keys, so a state is a standalone row that any number of
            // assets can share through AssetStateRelationships. The schema puts no limit on how
            // many rows set IsDefault to true.
            migrationBuilder.CreateTable(
                name: "AssetStates",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Color = table.Column<string>(type: "nvarchar(9)", maxLength: 9, nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDefault = table.Column<bool>(type: "bit", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Message = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PreventsUse = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // ID has no default or identity, so every insert must supply the GUID key.
                    table.PrimaryKey("PK_AssetStates", x => x.ID);
                });

            // Every non-null date column here, as in the other two tables, defaults to the minimum
            // DateTimeOffset, so inserts that omit them still succeed.
            migrationBuilder.CreateTable(
                name: "SensorStates",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsIdle = table.Column<bool>(type: "bit", nullable: false),
                    SensorId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // Keyed by ID rather than SensorId; the one-row-per-sensor rule comes from the
                    // unique index created further down, not from the key.
                    table.PrimaryKey("PK_SensorStates", x => x.ID);
                    // Restrict makes deleting an Assets row fail while a SensorStates row refers
                    // to it as its sensor.
                    table.ForeignKey(
                        name: "FK_SensorStates_Assets_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // A link table: each row ties one asset to one state. The only unique key is ID, so
            // nothing in this schema stops the same asset and state pair from being inserted
            // twice.
            migrationBuilder.CreateTable(
                name: "AssetStateRelationships",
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
                    StateId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // ID must be supplied on insert, as in the other new tables.
                    table.PrimaryKey("PK_AssetStateRelationships", x => x.ID);
                    // A state cannot be deleted while any relationship row still references it,
                    // even one with IsDeleted set, because the constraint ignores that flag.
                    table.ForeignKey(
                        name: "FK_AssetStateRelationships_AssetStates_StateId",
                        column: x => x.StateId,
                        principalTable: "AssetStates",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Likewise an asset cannot be deleted while it still has relationship rows.
                    table.ForeignKey(
                        name: "FK_AssetStateRelationships_Assets_AssetId",
                        column: x => x.AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SQL Server does not index foreign key columns on its own, so each foreign key column
            // created in this migration gets an index; this one speeds finding all states of one
            // asset.
            migrationBuilder.CreateIndex(
                name: "IX_AssetStateRelationships_AssetId",
                table: "AssetStateRelationships",
                column: "AssetId");

            // One DateSyncModified index per new table, here and below, supports queries by last
            // sync change time.
            migrationBuilder.CreateIndex(
                name: "IX_AssetStateRelationships_DateSyncModified",
                table: "AssetStateRelationships",
                column: "DateSyncModified");

            // Lets the database find referencing rows quickly when a state delete is checked
            // against the Restrict rule.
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

            // Unique and unfiltered, so each sensor has at most one SensorStates row, counting
            // rows marked IsDeleted; a second insert for the same SensorId fails instead of adding
            // another row.
            migrationBuilder.CreateIndex(
                name: "IX_SensorStates_SensorId",
                table: "SensorStates",
                column: "SensorId",
                unique: true);
        }
    }
}
