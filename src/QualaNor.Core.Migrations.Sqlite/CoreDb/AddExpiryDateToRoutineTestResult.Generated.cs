/*
 * Replaces the DateDeletedLocal and DateDeletedMaster columns of SensorResultCheckCriteria with a
 * required DateSyncCreated column, then creates RoutineTestDefinitions and RoutineTestResults. A
 * definition belongs to an asset type and can point to another definition through
 * ServiceDefinitionId. A result ties one asset to one definition and carries a required Timestamp
 * and an optional ExpiryDate. Up creates the definitions table first because results reference it.
 * Down drops the two tables in the opposite order, then removes DateSyncCreated and restores the
 * two old columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddExpiryDateToRoutineTestResult : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The two columns are removed together with whatever they held. Down re-adds them
            // empty, so their data does not survive a round trip.
            migrationBuilder.DropColumn(
                name: "DateDeletedLocal",
                table: "SensorResultCheckCriteria");

            migrationBuilder.DropColumn(
                name: "DateDeletedMaster",
                table: "SensorResultCheckCriteria");

            // The column is required, so existing rows are filled with the minimum-date default
            // when it is added.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SensorResultCheckCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Unlike the other tables created in these migrations, this one declares its primary
            // key through table.PrimaryKey below rather than with inline annotations on ID. The
            // EarlyRenewalPeriod_ and Interval_ columns each form a group of ID, Quantity and
            // Unit, all nullable, so a definition may lack either period entirely.
            // RoutineTestDefinitionType is required and capped at 21 characters.
            migrationBuilder.CreateTable(
                name: "RoutineTestDefinitions",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    AssetTypeId = table.Column<byte[]>(type: "BLOB", nullable: false, defaultValue: new byte[0]),
                    Code = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    EarlyRenewalPeriod_ID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    EarlyRenewalPeriod_Quantity = table.Column<double>(type: "REAL", nullable: true),
                    EarlyRenewalPeriod_Unit = table.Column<int>(type: "INTEGER", nullable: true),
                    Interval_ID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Interval_Quantity = table.Column<double>(type: "REAL", nullable: true),
                    Interval_Unit = table.Column<int>(type: "INTEGER", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    RoutineTestDefinitionType = table.Column<string>(type: "TEXT", maxLength: 21, nullable: false),
                    ServiceDefinitionId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RoutineTestDefinitions", x => x.ID);
                    // Every definition needs an AssetTypeId, and Restrict blocks deleting an asset
                    // type that definitions still refer to.
                    table.ForeignKey(
                        name: "FK_RoutineTestDefinitions_AssetTypes_AssetTypeId",
                        column: x => x.AssetTypeId,
                        principalTable: "AssetTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // This is a self-reference: ServiceDefinitionId points to another row of the
                    // same table and may be null. No onDelete is given, so the default action
                    // applies instead of Restrict.
                    table.ForeignKey(
                        name: "FK_RoutineTestDefinitions_RoutineTestDefinitions_ServiceDefinitionId",
                        column: x => x.ServiceDefinitionId,
                        principalTable: "RoutineTestDefinitions",
                        principalColumn: "ID");
                });

            // The table is created after RoutineTestDefinitions because its foreign key refers to
            // that table. AssetId and RoutineTestDefinitionId are both required, so each result
            // belongs to exactly one asset and one definition. Timestamp is required with the
            // minimum-date default.
            migrationBuilder.CreateTable(
                name: "RoutineTestResults",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    AssetId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    ExpiryDate = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    RoutineTestDefinitionId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    RoutineTestResultType = table.Column<string>(type: "TEXT", maxLength: 21, nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Timestamp = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RoutineTestResults", x => x.ID);
                    // Restrict stops an asset from being deleted while any test result still
                    // refers to it.
                    table.ForeignKey(
                        name: "FK_RoutineTestResults_Assets_AssetId",
                        column: x => x.AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Likewise, a definition that has results cannot be deleted until those
                    // results are removed.
                    table.ForeignKey(
                        name: "FK_RoutineTestResults_RoutineTestDefinitions_RoutineTestDefinitionId",
                        column: x => x.RoutineTestDefinitionId,
                        principalTable: "RoutineTestDefinitions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Both new tables get an index on each foreign-key column plus DateSyncModified. Down
            // drops none of these explicitly, because both tables are dropped.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestDefinitions_AssetTypeId",
                table: "RoutineTestDefinitions",
                column: "AssetTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestDefinitions_DateSyncModified",
                table: "RoutineTestDefinitions",
                column: "DateSyncModified");

            // This index supports finding the definitions that point at a given definition through
            // the self-reference.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestDefinitions_ServiceDefinitionId",
                table: "RoutineTestDefinitions",
                column: "ServiceDefinitionId");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestResults_AssetId",
                table: "RoutineTestResults",
                column: "AssetId");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestResults_DateSyncModified",
                table: "RoutineTestResults",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestResults_RoutineTestDefinitionId",
                table: "RoutineTestResults",
                column: "RoutineTestDefinitionId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Results are dropped before definitions because they reference them.
            migrationBuilder.DropTable(
                name: "RoutineTestResults");

            migrationBuilder.DropTable(
                name: "RoutineTestDefinitions");

            // Dropping the column discards the sync-creation dates recorded since Up ran.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SensorResultCheckCriteria");

            // The old columns are re-added as nullable BLOBs, so every existing row gets NULL
            // rather than the values dropped in Up.
            migrationBuilder.AddColumn<byte[]>(
                name: "DateDeletedLocal",
                table: "SensorResultCheckCriteria",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "DateDeletedMaster",
                table: "SensorResultCheckCriteria",
                type: "BLOB",
                nullable: true);
        }
    }
}
