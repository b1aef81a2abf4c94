/*
 * Adds the same four sync-tracking columns to each of 51 tables in the SQLite schema of
 * CoreDbContext, 204 columns in all. The DbContext and Migration attributes let EF Core find the
 * class, and the timestamp prefix of the migration id sets its place among that context's
 * migrations; Up runs when the migration is applied. In each table, DateSyncCreated and
 * DateSyncModified are NOT NULL TEXT columns that rows already present take as a year-one,
 * zero-offset timestamp. SyncSourceCreatedId and SyncSourceModifiedId are nullable BLOB columns
 * that those rows leave NULL. Each call changes only its own table and none refers to another, so
 * the order of the calls does not change the final schema.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220809163927_AddSyncCreatedAndModifiiedProperties")]
    public partial class AddSyncCreatedAndModifiiedProperties : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite turns this into ALTER TABLE ADD COLUMN. That statement rejects a NOT NULL
            // column without a non-NULL default, so the default here is what lets the column be
            // added while ViewSettings already holds rows.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "ViewSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Same text default as DateSyncCreated. It compares equal to that column in every row
            // that predates this migration, so such rows look as if they were never changed after
            // sync creation.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "ViewSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // No default and nullable, so each row already in ViewSettings reads NULL here. SQLite
            // needs no default for a nullable added column.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "ViewSettings",
                type: "BLOB",
                nullable: true);

            // Matches SyncSourceCreatedId: an untyped BLOB that starts as NULL in existing rows,
            // so code reading it must handle a missing value.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "ViewSettings",
                type: "BLOB",
                nullable: true);

            // Users gets the same four columns in the same order. SQLite appends added columns
            // after the existing ones, so they become the last four columns of the table.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Users",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Being a TEXT timestamp, this sorts by string comparison. "0001-01-01 00:00:00+00:00"
            // sorts below any later year that uses the same layout, since the year digits come
            // first.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Users",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB. Users rows that exist before Up runs keep NULL here until something
            // writes a value.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Users",
                type: "BLOB",
                nullable: true);

            // If Users already had a column with this name, SQLite would reject the ALTER and the
            // migration would stop, leaving it unrecorded.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Users",
                type: "BLOB",
                nullable: true);

            // UserQualifications gets the NOT NULL sync-created timestamp. Its default fills every
            // existing row, so no row starts with a NULL in this column.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "UserQualifications",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "UserQualifications",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB with no default; existing UserQualifications rows read NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "UserQualifications",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "UserQualifications",
                type: "BLOB",
                nullable: true);

            // Tags follows the same pattern. "+00:00" in the default gives the year-one timestamp
            // a zero UTC offset, matching the other defaults in this method.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Tags",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Tags",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing Tags rows start with NULL in both sync-source BLOB columns.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Tags",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Tags",
                type: "BLOB",
                nullable: true);

            // SyncOccurrences, a sync table itself, gets the same sync columns as the domain
            // tables. Existing rows take the year-one default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SyncOccurrences",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "SyncOccurrences",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; SyncOccurrences rows that exist before the upgrade read NULL here.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "SyncOccurrences",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "SyncOccurrences",
                type: "BLOB",
                nullable: true);

            // SyncFailures receives the NOT NULL TEXT sync-created column. The default is required
            // because SQLite will not add a NOT NULL column without one.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SyncFailures",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "SyncFailures",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing SyncFailures rows have NULL here, as in every other table in this method.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "SyncFailures",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "SyncFailures",
                type: "BLOB",
                nullable: true);

            // SyncClients receives the same four columns, so queries that filter by these column
            // names work on this table as on the rest.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SyncClients",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "SyncClients",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable sync-source BLOB; SyncClients rows read NULL until a value is written.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "SyncClients",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "SyncClients",
                type: "BLOB",
                nullable: true);

            // SensorTypes: NOT NULL TEXT with the year-one default, so existing rows compare
            // lowest when ordered by this column.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SensorTypes",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "SensorTypes",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // No default, so existing SensorTypes rows read NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "SensorTypes",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "SensorTypes",
                type: "BLOB",
                nullable: true);

            // SensorSettings gets the sync-created timestamp column. SQLite's ADD COLUMN does not
            // rewrite the rows; they read the default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SensorSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "SensorSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB added to SensorSettings; existing rows hold NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "SensorSettings",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "SensorSettings",
                type: "BLOB",
                nullable: true);

            // Sensors gets the NOT NULL sync-created column. The table name must match the
            // existing table, or SQLite reports that no such table exists and Up stops.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Sensors",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Sensors",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Sensors rows present before Up read NULL in this BLOB column.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Sensors",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Sensors",
                type: "BLOB",
                nullable: true);

            // SensorResults: NOT NULL TEXT sync-created column with the year-one default for
            // existing rows.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SensorResults",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "SensorResults",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; SensorResults rows that already exist get NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "SensorResults",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "SensorResults",
                type: "BLOB",
                nullable: true);

            // SensorResultAmendments receives the same four sync columns. Its existing rows take
            // the year-one default here.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SensorResultAmendments",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "SensorResultAmendments",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing SensorResultAmendments rows read NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "SensorResultAmendments",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "SensorResultAmendments",
                type: "BLOB",
                nullable: true);

            // SensorReaders: NOT NULL TEXT sync-created column. The default lets the ALTER succeed
            // on a non-empty table.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SensorReaders",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "SensorReaders",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable sync-source BLOB; SensorReaders rows start with NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "SensorReaders",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "SensorReaders",
                type: "BLOB",
                nullable: true);

            // SensorMoveCriteria gets the NOT NULL sync-created timestamp, filled with the
            // year-one default in existing rows.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SensorMoveCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "SensorMoveCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // No default, so existing SensorMoveCriteria rows hold NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "SensorMoveCriteria",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "SensorMoveCriteria",
                type: "BLOB",
                nullable: true);

            // ScopedSensorSettings: same NOT NULL TEXT column with the same text default as every
            // other table here.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "ScopedSensorSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "ScopedSensorSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; ScopedSensorSettings rows present before the migration read NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "ScopedSensorSettings",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "ScopedSensorSettings",
                type: "BLOB",
                nullable: true);

            // ScopedModules receives the sync-created column. Existing rows take the year-one,
            // zero-offset default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "ScopedModules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "ScopedModules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing ScopedModules rows read NULL in this nullable BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "ScopedModules",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "ScopedModules",
                type: "BLOB",
                nullable: true);

            // Roles gets the NOT NULL sync-created timestamp. Without the default, SQLite would
            // reject the ALTER.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Roles",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Roles",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; Roles rows start with NULL here.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Roles",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Roles",
                type: "BLOB",
                nullable: true);

            // ReportDefinitions: same NOT NULL TEXT column, with existing rows reading the
            // year-one default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "ReportDefinitions",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "ReportDefinitions",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing ReportDefinitions rows hold NULL in this sync-source BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "ReportDefinitions",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "ReportDefinitions",
                type: "BLOB",
                nullable: true);

            // QualificationTypes receives the sync-created timestamp column, filled for existing
            // rows by its default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "QualificationTypes",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "QualificationTypes",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; QualificationTypes rows present before Up read NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "QualificationTypes",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "QualificationTypes",
                type: "BLOB",
                nullable: true);

            // NotificationTargets: NOT NULL TEXT sync-created column with the year-one default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "NotificationTargets",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "NotificationTargets",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // NotificationTargets rows that already exist start with NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: true);

            // MoveRecords gets the same NOT NULL timestamp. Existing rows compare equal on both
            // sync date columns after the upgrade.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "MoveRecords",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "MoveRecords",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB with no default; existing MoveRecords rows read NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "MoveRecords",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "MoveRecords",
                type: "BLOB",
                nullable: true);

            // MovePromptValues receives the NOT NULL sync-created column with the shared text
            // default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "MovePromptValues",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "MovePromptValues",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing MovePromptValues rows hold NULL here.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "MovePromptValues",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "MovePromptValues",
                type: "BLOB",
                nullable: true);

            // MovePrompts: NOT NULL TEXT sync-created column. The default fills every row present
            // before the migration.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "MovePrompts",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "MovePrompts",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable sync-source BLOB; MovePrompts rows start with NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "MovePrompts",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "MovePrompts",
                type: "BLOB",
                nullable: true);

            // MoveOperationRules gets the sync-created timestamp, with existing rows taking the
            // year-one default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "MoveOperationRules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "MoveOperationRules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing MoveOperationRules rows read NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "MoveOperationRules",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "MoveOperationRules",
                type: "BLOB",
                nullable: true);

            // Modules: same NOT NULL TEXT column. A NULL default here would make SQLite refuse the
            // ALTER.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Modules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Modules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; Modules rows that already exist hold NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Modules",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Modules",
                type: "BLOB",
                nullable: true);

            // IssueReturnPrompts receives the NOT NULL sync-created column with the shared
            // year-one default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "IssueReturnPrompts",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "IssueReturnPrompts",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing IssueReturnPrompts rows start with NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "IssueReturnPrompts",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "IssueReturnPrompts",
                type: "BLOB",
                nullable: true);

            // issuereturn_Zones gets the same four columns as the tables without that prefix. The
            // table name is passed exactly as written.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "issuereturn_Zones",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "issuereturn_Zones",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; issuereturn_Zones rows read NULL until set.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "issuereturn_Zones",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Zones",
                type: "BLOB",
                nullable: true);

            // issuereturn_Records: NOT NULL TEXT sync-created column, with the year-one default
            // for existing rows.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "issuereturn_Records",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "issuereturn_Records",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing issuereturn_Records rows hold NULL here.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true);

            // issuereturn_Activities receives the sync-created timestamp column, filled by its
            // default in existing rows.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "issuereturn_Activities",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "issuereturn_Activities",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; issuereturn_Activities rows present before Up read NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "issuereturn_Activities",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Activities",
                type: "BLOB",
                nullable: true);

            // Facilities: NOT NULL TEXT sync-created column, with the default supplying the value
            // for existing rows.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Facilities",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Facilities",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing Facilities rows start with NULL in this sync-source BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Facilities",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Facilities",
                type: "BLOB",
                nullable: true);

            // EventTriggers gets the NOT NULL sync-created timestamp with the year-one,
            // zero-offset default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "EventTriggers",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "EventTriggers",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; EventTriggers rows read NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "EventTriggers",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "EventTriggers",
                type: "BLOB",
                nullable: true);

            // EventTriggerCriteria receives the same NOT NULL TEXT column. Existing rows take its
            // default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "EventTriggerCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "EventTriggerCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing EventTriggerCriteria rows hold NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "EventTriggerCriteria",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "EventTriggerCriteria",
                type: "BLOB",
                nullable: true);

            // Events: NOT NULL sync-created timestamp with the shared text default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Events",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Events",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB with no default; existing Events rows read NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Events",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Events",
                type: "BLOB",
                nullable: true);

            // Endpoints receives the sync-created column. The year-one default marks every
            // existing row the same way.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Endpoints",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Endpoints",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing Endpoints rows start with NULL here.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Endpoints",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Endpoints",
                type: "BLOB",
                nullable: true);

            // DoseLimits: NOT NULL TEXT sync-created column; SQLite needs its non-NULL default to
            // add it.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "DoseLimits",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "DoseLimits",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; DoseLimits rows present before the migration read NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "DoseLimits",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "DoseLimits",
                type: "BLOB",
                nullable: true);

            // DisplaySettings gets the same NOT NULL timestamp with the year-one default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing DisplaySettings rows hold NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "DisplaySettings",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "DisplaySettings",
                type: "BLOB",
                nullable: true);

            // Departments: NOT NULL TEXT sync-created column, filled for existing rows by the
            // default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Departments",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Departments",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable sync-source BLOB; Departments rows start with NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Departments",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Departments",
                type: "BLOB",
                nullable: true);

            // DbEntityTags receives the sync-created column with the shared default, like every
            // other table here.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "DbEntityTags",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "DbEntityTags",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing DbEntityTags rows read NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "DbEntityTags",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "DbEntityTags",
                type: "BLOB",
                nullable: true);

            // CustomResources: NOT NULL TEXT sync-created column with the year-one default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "CustomResources",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "CustomResources",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; CustomResources rows that already exist hold NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "CustomResources",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "CustomResources",
                type: "BLOB",
                nullable: true);

            // Customers gets the NOT NULL sync-created timestamp, with the default for existing
            // rows.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Customers",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Customers",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing Customers rows start with NULL here.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Customers",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Customers",
                type: "BLOB",
                nullable: true);

            // Companies: same NOT NULL TEXT column and year-one, zero-offset default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Companies",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Companies",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; Companies rows read NULL until written.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Companies",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Companies",
                type: "BLOB",
                nullable: true);

            // ChangeHistory receives the four sync columns too. Its existing rows take the
            // year-one default in this one.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "ChangeHistory",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "ChangeHistory",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing ChangeHistory rows hold NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "ChangeHistory",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "ChangeHistory",
                type: "BLOB",
                nullable: true);

            // CapabilityRole: NOT NULL TEXT sync-created column, with the shared default filling
            // existing rows.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "CapabilityRole",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "CapabilityRole",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; CapabilityRole rows present before Up read NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "CapabilityRole",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "CapabilityRole",
                type: "BLOB",
                nullable: true);

            // Capabilities gets the NOT NULL sync-created timestamp with the year-one default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Capabilities",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Capabilities",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing Capabilities rows start with NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Capabilities",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Capabilities",
                type: "BLOB",
                nullable: true);

            // BatchMoveRecords: same NOT NULL TEXT column, whose default is required for the ALTER
            // to succeed.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "BatchMoveRecords",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "BatchMoveRecords",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; BatchMoveRecords rows read NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "BatchMoveRecords",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "BatchMoveRecords",
                type: "BLOB",
                nullable: true);

            // BatchMoveCriteria receives the sync-created column, filled with the year-one default
            // in existing rows.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "BatchMoveCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "BatchMoveCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing BatchMoveCriteria rows hold NULL here.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "BatchMoveCriteria",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "BatchMoveCriteria",
                type: "BLOB",
                nullable: true);

            // BatchMoveChecklists: NOT NULL TEXT sync-created column with the shared text default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "BatchMoveChecklists",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "BatchMoveChecklists",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable sync-source BLOB; BatchMoveChecklists rows start with NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "BatchMoveChecklists",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "BatchMoveChecklists",
                type: "BLOB",
                nullable: true);

            // Addresses gets the NOT NULL sync-created timestamp, with existing rows taking the
            // default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "Addresses",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "Addresses",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing Addresses rows read NULL in this BLOB.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "Addresses",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "Addresses",
                type: "BLOB",
                nullable: true);

            // ActivityQualificationType: same NOT NULL TEXT column with the year-one, zero-offset
            // default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "ActivityQualificationType",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "ActivityQualificationType",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB; ActivityQualificationType rows present before Up hold NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "ActivityQualificationType",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "ActivityQualificationType",
                type: "BLOB",
                nullable: true);

            // ActivityIssueReturnPrompt receives the sync-created column, filled by its default in
            // existing rows.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "ActivityIssueReturnPrompt",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "ActivityIssueReturnPrompt",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing ActivityIssueReturnPrompt rows start with NULL here.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "ActivityIssueReturnPrompt",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "ActivityIssueReturnPrompt",
                type: "BLOB",
                nullable: true);

            // AccessTokens is the last table changed. EF Core records the migration id in its
            // history table only after Up finishes without error, so a failing ALTER leaves the
            // migration unrecorded.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "AccessTokens",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Same year-one text default as DateSyncCreated, so the two AccessTokens date columns
            // compare equal in every row that predates the migration.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncModified",
                table: "AccessTokens",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Nullable BLOB with no default; existing AccessTokens rows read NULL.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "AccessTokens",
                type: "BLOB",
                nullable: true);

            // This last nullable BLOB ends the method. The AccessTokens table now has all four
            // sync columns, appended after its earlier columns.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "AccessTokens",
                type: "BLOB",
                nullable: true);
        }
    }
}
