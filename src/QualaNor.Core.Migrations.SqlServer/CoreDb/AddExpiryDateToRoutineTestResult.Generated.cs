/*
 * Adds required DateCreated and DateModified columns to SensorResults and SensorResultAmendments,
 * then creates four routine-test tables: definitions, field definitions, results and field values.
 * Results point at Assets and at definitions, and field values point at results and
 * CustomFieldValues. All of these links use Restrict, so the tables are created parent first.
 * Every new table shares the same GUID key, soft-delete and sync columns, and gets an index on
 * DateSyncModified plus one for each reference column. Down drops the tables child before parent,
 * then removes the four added columns.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddExpiryDateToRoutineTestResult : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The new columns are NOT NULL, so SQL Server fills every existing SensorResults row
            // with the default of year 1, midnight, offset zero. Code reading these columns sees
            // that value for rows older than this migration, not their real creation time.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "SensorResults",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // The same default applies here, so DateModified on older rows also reads as year 1
            // until something writes to it.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "SensorResults",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // SensorResultAmendments gets the same pair of columns with the same default, so its
            // existing rows also start at year 1.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "SensorResultAmendments",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "SensorResultAmendments",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // RoutineTestDefinitions has no foreign keys, so it can be created first and act as
            // the principal for RoutineTestResults. The EarlyRenewalPeriod and Interval groups
            // each store an ID, a float quantity and an int unit as separate nullable columns, so
            // a definition can leave either period unset. IsEnabled defaults to true, so inserts
            // that omit it create enabled definitions. IsDeleted has no default and must always be
            // supplied. RoutineTestDefinitionType is required, and SQL Server rejects values
            // longer than 21 characters.
            migrationBuilder.CreateTable(
                name: "RoutineTestDefinitions",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Code = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    EarlyRenewalPeriod_ID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    EarlyRenewalPeriod_Quantity = table.Column<double>(type: "float", nullable: true),
                    EarlyRenewalPeriod_Unit = table.Column<int>(type: "int", nullable: true),
                    Interval_ID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Interval_Quantity = table.Column<double>(type: "float", nullable: true),
                    Interval_Unit = table.Column<int>(type: "int", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsEnabled = table.Column<bool>(type: "bit", nullable: false, defaultValue: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RoutineTestDefinitionType = table.Column<string>(type: "nvarchar(21)", maxLength: 21, nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The GUID key has no database default, so every insert must provide the ID.
                    table.PrimaryKey("PK_RoutineTestDefinitions", x => x.ID);
                });

            // RoutineTestFieldDefinitions links a routine-test definition to a custom field
            // definition through two required GUID columns but declares no foreign keys here;
            // AddIsEnabledToRoutineTestingDefinition adds them. Until then the database accepts
            // IDs that match no row. IsFailing is a required bit with no default, so inserts must
            // set it.
            migrationBuilder.CreateTable(
                name: "RoutineTestFieldDefinitions",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomFieldDefinitionId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsFailing = table.Column<bool>(type: "bit", nullable: false),
                    RoutineTestDefinitionId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RoutineTestFieldDefinitions", x => x.ID);
                });

            // RoutineTestResults must come after RoutineTestDefinitions because its foreign key
            // references that table's ID. Apart from DateDeleted, ExpiryDate is the only nullable
            // date, so a result may have no expiry. Timestamp is required and defaults to year 1
            // when an insert omits it. RoutineTestResultType, like the definition's type column,
            // is required and limited to 21 characters.
            migrationBuilder.CreateTable(
                name: "RoutineTestResults",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AssetId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    ExpiryDate = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    RoutineTestDefinitionId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    RoutineTestResultType = table.Column<string>(type: "nvarchar(21)", maxLength: 21, nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Timestamp = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)))
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RoutineTestResults", x => x.ID);
                    // With Restrict, an Assets row cannot be deleted while any routine test result
                    // refers to it.
                    table.ForeignKey(
                        name: "FK_RoutineTestResults_Assets_AssetId",
                        column: x => x.AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Likewise, a definition cannot be deleted while results still refer to it, so
                    // its results have to be removed first.
                    table.ForeignKey(
                        name: "FK_RoutineTestResults_RoutineTestDefinitions_RoutineTestDefinitionId",
                        column: x => x.RoutineTestDefinitionId,
                        principalTable: "RoutineTestDefinitions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // RoutineTestFieldValues is created last because its foreign keys name both
            // RoutineTestResults and CustomFieldValues, and CustomFieldValues must already exist
            // for this statement to succeed. RoutineTestFieldDefinitionId is required but has no
            // foreign key here; AddIsEnabledToRoutineTestingDefinition adds it.
            migrationBuilder.CreateTable(
                name: "RoutineTestFieldValues",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomFieldValueId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    RoutineTestFieldDefinitionId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    RoutineTestResultId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RoutineTestFieldValues", x => x.ID);
                    // Restrict means a custom field value cannot be deleted while a routine test
                    // field value refers to it.
                    table.ForeignKey(
                        name: "FK_RoutineTestFieldValues_CustomFieldValues_CustomFieldValueId",
                        column: x => x.CustomFieldValueId,
                        principalTable: "CustomFieldValues",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Deleting a result fails while its field values remain, because they are not
                    // removed along with it.
                    table.ForeignKey(
                        name: "FK_RoutineTestFieldValues_RoutineTestResults_RoutineTestResultId",
                        column: x => x.RoutineTestResultId,
                        principalTable: "RoutineTestResults",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Every new table gets an index on DateSyncModified, so queries that filter or order
            // by that column can seek instead of scanning.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestDefinitions_DateSyncModified",
                table: "RoutineTestDefinitions",
                column: "DateSyncModified");

            // These reference columns are indexed now, although their foreign keys are only added
            // by AddIsEnabledToRoutineTestingDefinition. That migration adds constraints and
            // creates no indexes.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldDefinitions_CustomFieldDefinitionId",
                table: "RoutineTestFieldDefinitions",
                column: "CustomFieldDefinitionId");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldDefinitions_DateSyncModified",
                table: "RoutineTestFieldDefinitions",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldDefinitions_RoutineTestDefinitionId",
                table: "RoutineTestFieldDefinitions",
                column: "RoutineTestDefinitionId");

            // Each foreign-key column of RoutineTestFieldValues gets its own single-column index.
            // This lets SQL Server find the referencing rows when a parent row is looked up or
            // deleted.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldValues_CustomFieldValueId",
                table: "RoutineTestFieldValues",
                column: "CustomFieldValueId");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldValues_DateSyncModified",
                table: "RoutineTestFieldValues",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldValues_RoutineTestFieldDefinitionId",
                table: "RoutineTestFieldValues",
                column: "RoutineTestFieldDefinitionId");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldValues_RoutineTestResultId",
                table: "RoutineTestFieldValues",
                column: "RoutineTestResultId");

            // The indexes on AssetId and RoutineTestDefinitionId serve lookups of results by asset
            // or by definition. They also serve the Restrict checks when those parents are
            // deleted.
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
            // RoutineTestFieldDefinitions can be dropped first because no constraint created in
            // this migration points at it. The foreign keys that do point at it come from
            // AddIsEnabledToRoutineTestingDefinition, whose Down runs before this one when both
            // are reverted.
            migrationBuilder.DropTable(
                name: "RoutineTestFieldDefinitions");

            // Field values go before results, and results before definitions, because each child's
            // foreign key would block dropping its parent.
            migrationBuilder.DropTable(
                name: "RoutineTestFieldValues");

            migrationBuilder.DropTable(
                name: "RoutineTestResults");

            migrationBuilder.DropTable(
                name: "RoutineTestDefinitions");

            // The added columns are removed after the tables; the two steps do not depend on each
            // other, and dropping the columns discards the stored dates.
            migrationBuilder.DropColumn(
                name: "DateCreated",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DateCreated",
                table: "SensorResultAmendments");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "SensorResultAmendments");
        }
    }
}
