/*
 * Creates the ReferencePoints and SamplePoints tables with their foreign keys and indexes, then
 * links SamplePointMeasurements.SamplePointId to SamplePoints; Down undoes this in reverse. The
 * order matters. SamplePoints references ReferencePoints, so ReferencePoints is created first and
 * dropped last. The SamplePointMeasurements key can only be added once SamplePoints exists, and it
 * must be dropped before SamplePoints goes. Both tables share the same audit and sync columns:
 * creation, modification, deletion and sync dates, sync source ids and a soft-delete flag.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddUserAdditionalIdentifiers : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Id columns are BLOBs, and only ID and DomainId are required, so a reference point
            // can exist without a customer or facility. The four required dates are TEXT and
            // default to the minimal timestamp string, so an insert that omits one stores
            // 0001-01-01. IsDeleted has no default, so every insert must supply it. SQLite does
            // not enforce the 21-character limit on ReferencePointType. All five position columns
            // are nullable, so a position can be given as latitude/longitude, as X/Y/Z, or not at
            // all.
            migrationBuilder.CreateTable(
                name: "ReferencePoints",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ReferencePoints"),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Latitude = table.Column<double>(type: "REAL", nullable: true),
                    Longitude = table.Column<double>(type: "REAL", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ReferencePointType = table.Column<string>(type: "TEXT", maxLength: 21, nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    X = table.Column<double>(type: "REAL", nullable: true),
                    Y = table.Column<double>(type: "REAL", nullable: true),
                    Z = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    // Restrict refuses to delete a Customers row that a reference point still
                    // points at; a null CustomerId references nothing and is never checked.
                    table.ForeignKey(
                        name: "FK_ReferencePoints_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_ReferencePoints_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Has the same audit, sync and position columns as ReferencePoints, plus a required
            // SensorId and UserId and an optional ReferencePointId. Status, like IsDeleted, is
            // required and has no default, so inserts must supply both. Timestamp defaults to the
            // minimal timestamp string, like the other required dates.
            migrationBuilder.CreateTable(
                name: "SamplePoints",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_SamplePoints"),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    FaultedReason = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Latitude = table.Column<double>(type: "REAL", nullable: true),
                    Longitude = table.Column<double>(type: "REAL", nullable: true),
                    ReferencePointId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SamplePointType = table.Column<string>(type: "TEXT", maxLength: 21, nullable: false),
                    SensorId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Timestamp = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    UserId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    X = table.Column<double>(type: "REAL", nullable: true),
                    Y = table.Column<double>(type: "REAL", nullable: true),
                    Z = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    // SensorId points into Assets, so any Assets row is a valid target, and an
                    // asset that a sample point still uses cannot be deleted.
                    table.ForeignKey(
                        name: "FK_SamplePoints_Assets_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_SamplePoints_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_SamplePoints_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Because ReferencePointId is nullable, a sample point may stand alone; when
                    // it is set, the reference point cannot be deleted until the link is cleared
                    // or the sample point is removed.
                    table.ForeignKey(
                        name: "FK_SamplePoints_ReferencePoints_ReferencePointId",
                        column: x => x.ReferencePointId,
                        principalTable: "ReferencePoints",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // UserId is required, so each new sample point must name an existing Users
                    // row.
                    table.ForeignKey(
                        name: "FK_SamplePoints_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SQLite does not index foreign-key columns by itself, so each key column gets its own
            // index. Without these, lookups by parent, and the checks that Restrict runs when a
            // parent row is deleted, scan the whole child table.
            migrationBuilder.CreateIndex(
                name: "IX_ReferencePoints_CustomerId",
                table: "ReferencePoints",
                column: "CustomerId");

            // Lets queries that filter or order by DateSyncModified use an index instead of
            // scanning the table.
            migrationBuilder.CreateIndex(
                name: "IX_ReferencePoints_DateSyncModified",
                table: "ReferencePoints",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ReferencePoints_FacilityId",
                table: "ReferencePoints",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_CustomerId",
                table: "SamplePoints",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_DateSyncModified",
                table: "SamplePoints",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_FacilityId",
                table: "SamplePoints",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_ReferencePointId",
                table: "SamplePoints",
                column: "ReferencePointId");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_SensorId",
                table: "SamplePoints",
                column: "SensorId");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_UserId",
                table: "SamplePoints",
                column: "UserId");

            // Comes last because it needs SamplePoints to exist. SQLite has no ALTER TABLE form
            // for adding a foreign key, so this cannot be an in-place ALTER of
            // SamplePointMeasurements. SamplePoints is still empty here, so any row with a
            // non-null SamplePointId has no matching parent.
            migrationBuilder.AddForeignKey(
                name: "FK_SamplePointMeasurements_SamplePoints_SamplePointId",
                table: "SamplePointMeasurements",
                column: "SamplePointId",
                principalTable: "SamplePoints",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Must run first, because SamplePoints cannot be dropped while this key still refers
            // to it.
            migrationBuilder.DropForeignKey(
                name: "FK_SamplePointMeasurements_SamplePoints_SamplePointId",
                table: "SamplePointMeasurements");

            // SamplePoints is dropped before ReferencePoints because it holds the key into
            // ReferencePoints. Dropping a table also drops its indexes and foreign keys, so Down
            // needs no DropIndex calls.
            migrationBuilder.DropTable(
                name: "SamplePoints");

            migrationBuilder.DropTable(
                name: "ReferencePoints");
        }
    }
}
