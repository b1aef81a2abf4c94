/*
 * Creates the base sync tables SyncClients, SyncFailures and SyncOccurrences, and in the same
 * migration reshapes existing sensor and activity-threshold tables. Up drops two indexes on
 * issuereturn_ActivityThresholds and renames one of its columns. It then adds audit date columns
 * and nullable threshold columns to SensorTypes and SensorSettings, and finally creates the sync
 * tables with indexes on their reference columns but no foreign keys. Down undoes each step in
 * roughly the reverse order. The columns and tables it drops lose their data, while the renamed
 * column keeps its values in both directions.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddSyncTables : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping these indexes leaves the ActivityId and SensorTypeId columns in place. Down
            // recreates both indexes with the same names and columns.
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_ActivityThresholds_ActivityId",
                table: "issuereturn_ActivityThresholds");

            migrationBuilder.DropIndex(
                name: "IX_issuereturn_ActivityThresholds_SensorTypeId",
                table: "issuereturn_ActivityThresholds");

            // RenameColumn keeps the stored values, so existing PropertyName text now appears
            // under Units unchanged; nothing converts it.
            migrationBuilder.RenameColumn(
                name: "PropertyName",
                table: "issuereturn_ActivityThresholds",
                newName: "Units");

            // A non-nullable column added to a table that already has rows needs a default. Every
            // existing SensorTypes row gets year 1, midnight, offset zero as DateCreated, and
            // later inserts that omit the column get the same value.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "SensorTypes",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "SensorTypes",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Same default rule as above. Existing SensorSettings rows get the year-1 value for
            // DateModified; SensorSettings gets no DateCreated column in this migration.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "SensorSettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // The six threshold columns are nullable floats, so existing SensorSettings rows get
            // NULL and no default is needed. They form three matching names under each of two
            // prefixes.
            migrationBuilder.AddColumn<double>(
                name: "EpdSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "EpdSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "EpdSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            // IsSyncAllowed defaults to true for inserts that omit it. FullSyncQueueStatus,
            // PendingClientChangesCount and UnresolvedFailureCount are required ints with no
            // database default, so a raw SQL insert must supply them. LastHostChangeNo,
            // TransportType and the connect and disconnect dates are nullable.
            migrationBuilder.CreateTable(
                name: "SyncClients",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ApplicationVersion = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateConnected = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateDisconnected = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    EfMigrationId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    FullSyncQueueStatus = table.Column<int>(type: "int", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsSyncAllowed = table.Column<bool>(type: "bit", nullable: false, defaultValue: true),
                    LastHostChangeNo = table.Column<long>(type: "bigint", nullable: true),
                    MachineName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PendingClientChangesCount = table.Column<int>(type: "int", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    TransportType = table.Column<int>(type: "int", nullable: true),
                    UnresolvedFailureCount = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // SyncClients has only its GUID primary key here. Other tables reference it
                    // only after AddSyncQueueing adds foreign keys.
                    table.PrimaryKey("PK_SyncClients", x => x.ID);
                });

            // SyncOccurrenceId is required, but its foreign key is added only by AddSyncQueueing.
            // Until then, the database does not check that the referenced occurrence exists.
            migrationBuilder.CreateTable(
                name: "SyncFailures",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    EntityClrTypeFullName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Reason = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncEntryPair = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncOccurrenceId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SyncFailures", x => x.ID);
                });

            // Duration is stored as SQL Server time, which holds only values from zero up to just
            // under 24 hours. A TimeSpan of 25 hours or a negative one does not fit. SyncClientId
            // is nullable, so an occurrence need not be linked to a client.
            migrationBuilder.CreateTable(
                name: "SyncOccurrences",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ClientTimestamp = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Duration = table.Column<TimeSpan>(type: "time", nullable: true),
                    ErrorMessage = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    HostTimestamp = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    RequestModifyCount = table.Column<int>(type: "int", nullable: false),
                    RequestNewCount = table.Column<int>(type: "int", nullable: false),
                    ResponseModifyCount = table.Column<int>(type: "int", nullable: false),
                    ResponseNewCount = table.Column<int>(type: "int", nullable: false),
                    SyncClientId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncHostUrl = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncState = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SyncOccurrences", x => x.ID);
                });

            // These indexes on the two reference columns are created before any foreign key exists
            // on those columns.
            migrationBuilder.CreateIndex(
                name: "IX_SyncFailures_SyncOccurrenceId",
                table: "SyncFailures",
                column: "SyncOccurrenceId");

            migrationBuilder.CreateIndex(
                name: "IX_SyncOccurrences_SyncClientId",
                table: "SyncOccurrences",
                column: "SyncClientId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // SQL Server refuses to drop a table that a foreign key references. If the foreign
            // keys from AddSyncQueueing or AddSyncQueue are still present, these drops fail,
            // starting with SyncClients being dropped before SyncOccurrences.
            migrationBuilder.DropTable(
                name: "SyncClients");

            migrationBuilder.DropTable(
                name: "SyncFailures");

            migrationBuilder.DropTable(
                name: "SyncOccurrences");

            // Dropping these columns discards their values. Running Up again refills the date
            // columns with the year-1 default and the threshold columns with NULL.
            migrationBuilder.DropColumn(
                name: "DateCreated",
                table: "SensorTypes");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "SensorTypes");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "EpdSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "EpdSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "EpdSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "RadEyeSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "RadEyeSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "RadEyeSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings");

            // Renames Units back to PropertyName, keeping whatever values the column holds at that
            // moment.
            migrationBuilder.RenameColumn(
                name: "Units",
                table: "issuereturn_ActivityThresholds",
                newName: "PropertyName");

            // Recreating the indexes does not depend on the rename, since neither index includes
            // the renamed column.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_ActivityThresholds_ActivityId",
                table: "issuereturn_ActivityThresholds",
                column: "ActivityId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_ActivityThresholds_SensorTypeId",
                table: "issuereturn_ActivityThresholds",
                column: "SensorTypeId");
        }
    }
}
