/*
 * Reshapes a large part of the SQL Server schema in one step. Up drops two columns, renames others
 * in place, relaxes or tightens nullability, attaches minimum-DateTimeOffset defaults and adds
 * audit, sync and feature columns across many tables. It then creates ten new tables and finally
 * the indexes and foreign keys that tie the new columns and tables together. The order of Up
 * matters: renames come before the indexes that use the new names, principal tables are created
 * before their dependents, and indexes and foreign keys come only after every column and table
 * they name exists. Down runs in reverse dependency order: foreign keys, then tables from
 * dependents to principals, then indexes, then added columns, then renames and type or nullability
 * changes. Columns dropped or filled in one direction come back empty or defaulted, not with their
 * earlier contents.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class DeferTelemetryNotificationRendering : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The stored timestamps are discarded. Down re-adds TimestampTimeUTC as NOT NULL with
            // the minimum DateTimeOffset as default, so every row comes back with that minimum
            // instead of its old value.
            migrationBuilder.DropColumn(
                name: "TimestampTimeUTC",
                table: "IssueReturnPrompts");

            // IsManual values are discarded here. Down re-adds the column as NOT NULL with default
            // false, so every record reads false after a rollback.
            migrationBuilder.DropColumn(
                name: "IsManual",
                table: "issuereturn_Records");

            // sp_rename keeps the column's type and stored values, so what was in DoseLimitId is
            // now read as YearDoseLimitId, while the Day, Month and Quarter columns added below
            // start NULL. When FK_Users_DoseLimits_YearDoseLimitId is added at the end of Up, SQL
            // Server checks these carried-over values. Each non-null value must match a DoseLimits
            // ID, or Up stops there.
            migrationBuilder.RenameColumn(
                name: "DoseLimitId",
                table: "Users",
                newName: "YearDoseLimitId");

            // Values stored as HpNScalar carry over unchanged under the new name. No conversion or
            // rescaling is applied.
            migrationBuilder.RenameColumn(
                name: "HpNScalar",
                table: "SensorSettings",
                newName: "Hp07DoseRateWarningThreshold");

            // This is the same in-place rename, so the Hp07Scalar values are read as
            // Hp07DoseRateAlarmThreshold from here on.
            migrationBuilder.RenameColumn(
                name: "Hp07Scalar",
                table: "SensorSettings",
                newName: "Hp07DoseRateAlarmThreshold");

            // Only the name changes. The column keeps Type's SQL type, and the values it held are
            // now read as Text.
            migrationBuilder.RenameColumn(
                name: "Type",
                table: "IssueReturnPrompts",
                newName: "Text");

            // ToSend values carry over as IsDeleted values, so a prompt that had ToSend set reads
            // as deleted after this step.
            migrationBuilder.RenameColumn(
                name: "ToSend",
                table: "IssueReturnPrompts",
                newName: "IsDeleted");

            // The server-side timestamps become DateDeleted values, and the column keeps its type
            // and nullability.
            migrationBuilder.RenameColumn(
                name: "TimestampTimeUTCServer",
                table: "IssueReturnPrompts",
                newName: "DateDeleted");

            // As on IssueReturnPrompts, the stored flag becomes IsDeleted, so each ChangeHistory
            // row that was marked WasUploaded reads as deleted afterwards.
            migrationBuilder.RenameColumn(
                name: "WasUploaded",
                table: "ChangeHistory",
                newName: "IsDeleted");

            // UploadedAt values are kept as they are and read as DateDeleted.
            migrationBuilder.RenameColumn(
                name: "UploadedAt",
                table: "ChangeHistory",
                newName: "DateDeleted");

            // This must run before IX_ChangeHistory_Timestamp and the composite ChangeHistory
            // index are created near the end of Up. Both name Timestamp, and creating an index on
            // a column that does not exist fails.
            migrationBuilder.RenameColumn(
                name: "ResponseFinishedAt",
                table: "ChangeHistory",
                newName: "Timestamp");

            // RequestUrl contents carry over as Changes with the original column type.
            migrationBuilder.RenameColumn(
                name: "RequestUrl",
                table: "ChangeHistory",
                newName: "Changes");

            // ChangeHistory gets its DateModified through this rename rather than through
            // AddColumn. It therefore keeps RequestStartedAt's values and nullability, and no
            // default is added to it.
            migrationBuilder.RenameColumn(
                name: "RequestStartedAt",
                table: "ChangeHistory",
                newName: "DateModified");

            // The renamed column becomes the first key column of the composite ChangeHistory index
            // created later, so this rename also has to precede that CreateIndex.
            migrationBuilder.RenameColumn(
                name: "RequestFinishedAt",
                table: "ChangeHistory",
                newName: "ChangeType");

            // PreviousSyncOccurrenceId values carry over as EntityId without a change of type.
            migrationBuilder.RenameColumn(
                name: "PreviousSyncOccurrenceId",
                table: "ChangeHistory",
                newName: "EntityId");

            // CreatedAt values are kept and read as DateCreated, with no default added.
            migrationBuilder.RenameColumn(
                name: "CreatedAt",
                table: "ChangeHistory",
                newName: "DateCreated");

            // Narrowing from nvarchar(max) to nvarchar(34) makes SQL Server check every stored
            // value. A value longer than 34 characters aborts the ALTER with a truncation error
            // and stops Up. Down widens the column back to nvarchar(max).
            migrationBuilder.AlterColumn<string>(
                name: "ViewSettingType",
                table: "ViewSettings",
                type: "nvarchar(34)",
                maxLength: 34,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // The column stays NOT NULL and its existing values are untouched. The only change is
            // a DEFAULT of the minimum DateTimeOffset, used when an insert leaves DateCreated out,
            // and Down removes that default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "ViewSettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // The column is nullable with no default, so existing view settings hold NULL rather
            // than false until something writes them.
            migrationBuilder.AddColumn<bool>(
                name: "AreEventsVisible",
                table: "ViewSettings",
                type: "bit",
                nullable: true);

            // Like AreEventsVisible, this is a three-state bit (NULL, 0 or 1) that starts NULL for
            // every existing row.
            migrationBuilder.AddColumn<bool>(
                name: "AreReferencePointsVisible",
                table: "ViewSettings",
                type: "bit",
                nullable: true);

            // Adding a NOT NULL column with a default makes SQL Server write that default into
            // every existing row, so all current view settings get the minimum DateTimeOffset as
            // DateModified.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "ViewSettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is a nullable GUID with no index or foreign key in this migration, and existing
            // rows hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "ViewSettings",
                type: "uniqueidentifier",
                nullable: true);

            // The column is plain text with no foreign key, so nothing here ties its value to a
            // MapLayers row.
            migrationBuilder.AddColumn<string>(
                name: "VehicleDashboardViewSettings_SelectedMapId",
                table: "ViewSettings",
                type: "nvarchar(max)",
                nullable: true);

            // Widening to nullable keeps every stored value. Down narrows the column back to NOT
            // NULL with default 0, which turns any NULLs written in between into 0.
            migrationBuilder.AlterColumn<int>(
                name: "Gender",
                table: "Users",
                type: "int",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "int");

            // The column starts NULL for all users, so FK_Users_Companies_CompanyId, added later,
            // passes its check of existing rows. IX_Users_CompanyId indexes it.
            migrationBuilder.AddColumn<Guid>(
                name: "CompanyId",
                table: "Users",
                type: "uniqueidentifier",
                nullable: true);

            // This is nullable like the year limit column produced by the rename above.
            // FK_Users_DoseLimits_DayDoseLimitId and IX_Users_DayDoseLimitId are added later.
            migrationBuilder.AddColumn<Guid>(
                name: "DayDoseLimitId",
                table: "Users",
                type: "uniqueidentifier",
                nullable: true);

            // The column starts NULL and is linked to Departments by
            // FK_Users_Departments_DepartmentId later in Up.
            migrationBuilder.AddColumn<Guid>(
                name: "DepartmentId",
                table: "Users",
                type: "uniqueidentifier",
                nullable: true);

            // The column is NOT NULL with an empty-string default, so every existing user gets ""
            // here. Values of up to 21 characters fit.
            migrationBuilder.AddColumn<string>(
                name: "Discriminator",
                table: "Users",
                type: "nvarchar(21)",
                maxLength: 21,
                nullable: false,
                defaultValue: "");

            // Existing users get false, because SQL Server fills a new NOT NULL column with its
            // default.
            migrationBuilder.AddColumn<bool>(
                name: "InhibitEntry",
                table: "Users",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This is nullable text, so existing users hold NULL.
            migrationBuilder.AddColumn<string>(
                name: "Initials",
                table: "Users",
                type: "nvarchar(max)",
                nullable: true);

            // This is nullable text with no default, so it is NULL for every existing user.
            migrationBuilder.AddColumn<string>(
                name: "MiddleName",
                table: "Users",
                type: "nvarchar(max)",
                nullable: true);

            // The column starts NULL, and its foreign key and index to DoseLimits come later in
            // Up.
            migrationBuilder.AddColumn<Guid>(
                name: "MonthDoseLimitId",
                table: "Users",
                type: "uniqueidentifier",
                nullable: true);

            // The column starts NULL. FK_Users_OccupationalCategories_OccupationalCategoryId is
            // added at the end of Up.
            migrationBuilder.AddColumn<Guid>(
                name: "OccupationalCategoryId",
                table: "Users",
                type: "uniqueidentifier",
                nullable: true);

            // The column starts NULL. It is the fourth dose-limit reference, alongside Day, Month
            // and the renamed Year column.
            migrationBuilder.AddColumn<Guid>(
                name: "QuarterDoseLimitId",
                table: "Users",
                type: "uniqueidentifier",
                nullable: true);

            // Every existing user receives this same fixed GUID, and the default stays in place
            // for later inserts that omit RoleId. FK_Users_Roles_RoleId, added at the end of Up,
            // checks existing rows, so a Roles row with this ID must exist by then or Up fails at
            // that step.
            migrationBuilder.AddColumn<Guid>(
                name: "RoleId",
                table: "Users",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("68430f1e-c734-48f3-a312-9d88176dc564"));

            // This is a nullable GUID, and it is NULL for existing users.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "Users",
                type: "uniqueidentifier",
                nullable: true);

            // The column is NOT NULL with default 0, so every existing user gets WorkerType 0.
            migrationBuilder.AddColumn<int>(
                name: "WorkerType",
                table: "Users",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // This adds a minimum-DateTimeOffset default to Tags.DateCreated without touching
            // stored values, and Down takes it away.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Tags",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing tags get the minimum DateTimeOffset, written by SQL Server because the
            // column is NOT NULL with a default.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "Tags",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing tags.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "Tags",
                type: "uniqueidentifier",
                nullable: true);

            // This is the same default-only change as on the other DateCreated columns. The column
            // was NOT NULL before and stays NOT NULL.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "SensorSettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // This is a new nullable column, separate from the two thresholds produced by the
            // renames above, and existing settings hold NULL.
            migrationBuilder.AddColumn<double>(
                name: "Hp07DoseAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            // This is nullable, so existing SensorSettings rows hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "SensorSettings",
                type: "uniqueidentifier",
                nullable: true);

            // SensorResults.Timestamp keeps its values and stays NOT NULL. It gains a DEFAULT of
            // the minimum DateTimeOffset for inserts that omit it.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Timestamp",
                table: "SensorResults",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Because a default is supplied while NOT NULL is imposed, EF Core's SQL Server
            // migration first updates rows whose Hp10Dose is NULL to 0.0 and then alters the
            // column, so the ALTER does not fail. Down makes the column nullable again but cannot
            // tell those 0.0 values from real zero readings.
            migrationBuilder.AlterColumn<double>(
                name: "Hp10Dose",
                table: "SensorResults",
                type: "float",
                nullable: false,
                defaultValue: 0.0,
                oldClrType: typeof(double),
                oldType: "float",
                oldNullable: true);

            // This is a nullable int, so existing results hold NULL.
            migrationBuilder.AddColumn<int>(
                name: "BatteryLevel",
                table: "SensorResults",
                type: "int",
                nullable: true);

            // This is a nullable bit, so each existing result reads NULL rather than false.
            migrationBuilder.AddColumn<bool>(
                name: "BatteryLowAlarm",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            // This is a nullable int, and it is NULL for existing rows.
            migrationBuilder.AddColumn<int>(
                name: "BatteryVoltage",
                table: "SensorResults",
                type: "int",
                nullable: true);

            // This is free text, and it is NULL for existing rows.
            migrationBuilder.AddColumn<string>(
                name: "BluetoothVersion",
                table: "SensorResults",
                type: "nvarchar(max)",
                nullable: true);

            // SQL Server tinyint holds 0 to 255 and maps to byte. Existing rows hold NULL.
            migrationBuilder.AddColumn<byte>(
                name: "DaylightSaving",
                table: "SensorResults",
                type: "tinyint",
                nullable: true);

            // The default does not reach existing rows. SQL Server fills a newly added nullable
            // column with its default only when WITH VALUES is requested, and it is not requested
            // here, so they stay NULL. Inserts that omit DeviceTime get the minimum
            // DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DeviceTime",
                table: "SensorResults",
                type: "datetimeoffset",
                nullable: true,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // An int counts up to 2,147,483,647, which as seconds is roughly 68 years. Existing
            // rows hold NULL.
            migrationBuilder.AddColumn<int>(
                name: "DoseTimeSeconds",
                table: "SensorResults",
                type: "int",
                nullable: true);

            // This is free text with no length limit, and it is NULL for existing results.
            migrationBuilder.AddColumn<string>(
                name: "FirmwareVersion",
                table: "SensorResults",
                type: "nvarchar(max)",
                nullable: true);

            // This is free text, and it is NULL for existing results.
            migrationBuilder.AddColumn<string>(
                name: "HardwareVersion",
                table: "SensorResults",
                type: "nvarchar(max)",
                nullable: true);

            // This is a nullable bit with no default, so it is NULL for existing results.
            migrationBuilder.AddColumn<bool>(
                name: "Hp10DoseAlarm1",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            // This is a nullable bit, so existing results read NULL here as well.
            migrationBuilder.AddColumn<bool>(
                name: "Hp10DoseAlarm2",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            // SQL Server float is an 8-byte value that maps to double. Existing rows hold NULL.
            migrationBuilder.AddColumn<double>(
                name: "Hp10DoseAlarmThreshold",
                table: "SensorResults",
                type: "float",
                nullable: true);

            // This is a nullable bit, and it is NULL for existing results.
            migrationBuilder.AddColumn<bool>(
                name: "Hp10DoseRateAlarm1",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            // This is a nullable bit, so existing results read NULL.
            migrationBuilder.AddColumn<bool>(
                name: "Hp10DoseRateAlarm2",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            // This is a nullable float threshold, and it is NULL for existing results.
            migrationBuilder.AddColumn<double>(
                name: "Hp10DoseRateAlarmThreshold",
                table: "SensorResults",
                type: "float",
                nullable: true);

            // This is a nullable float, separate from the alarm threshold above, and existing
            // results hold NULL.
            migrationBuilder.AddColumn<double>(
                name: "Hp10DoseRateWarningThreshold",
                table: "SensorResults",
                type: "float",
                nullable: true);

            // This is a nullable bit, so existing results are marked neither issued nor not issued
            // until written.
            migrationBuilder.AddColumn<bool>(
                name: "IsIssued",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            // This is a nullable bit, and it is NULL for existing results.
            migrationBuilder.AddColumn<bool>(
                name: "OverrangeAlarm",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            // This is nullable, so existing results hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "SensorResults",
                type: "uniqueidentifier",
                nullable: true);

            // smallint holds -32,768 to 32,767 and maps to short. Existing rows hold NULL.
            migrationBuilder.AddColumn<short>(
                name: "TimeZone",
                table: "SensorResults",
                type: "smallint",
                nullable: true);

            // This is a nullable bit, and it is NULL for existing results.
            migrationBuilder.AddColumn<bool>(
                name: "UnitFaultAlarm",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            // This is the only change this migration makes to SensorResultAmendments, and existing
            // rows hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "SensorResultAmendments",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on SensorReaders.DateCreated, and stored values stay
            // as they are.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "SensorReaders",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing readers get the minimum DateTimeOffset as DateModified.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "SensorReaders",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing readers.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "SensorReaders",
                type: "uniqueidentifier",
                nullable: true);

            // The column is added rather than altered here, so every existing SensorMoveCriteria
            // row gets the minimum DateTimeOffset as its creation date. Down drops the column.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "SensorMoveCriteria",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Existing criteria get the minimum DateTimeOffset here as well.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "SensorMoveCriteria",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing criteria.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "SensorMoveCriteria",
                type: "uniqueidentifier",
                nullable: true);

            // This is nullable free text, so existing criteria hold NULL.
            migrationBuilder.AddColumn<string>(
                name: "Value",
                table: "SensorMoveCriteria",
                type: "nvarchar(max)",
                nullable: true);

            // This is a default-only change. The values and NOT NULL stay as before.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "ScopedSensorSettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing rows get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "ScopedSensorSettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing rows.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "ScopedSensorSettings",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on ScopedModules.DateCreated, and Down removes it.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "ScopedModules",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing scoped modules get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "ScopedModules",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so existing scoped modules hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "ScopedModules",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on NotificationTargets.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "NotificationTargets",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing targets get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "NotificationTargets",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing targets.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "NotificationTargets",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on MoveRecords.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "MoveRecords",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing move records get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "MoveRecords",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so existing move records hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "MoveRecords",
                type: "uniqueidentifier",
                nullable: true);

            // The same narrowing rule applies as for ViewSettingType: any stored value over 34
            // characters makes SQL Server abort this ALTER.
            migrationBuilder.AlterColumn<string>(
                name: "MovePromptValueType",
                table: "MovePromptValues",
                type: "nvarchar(34)",
                maxLength: 34,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // This is a default-only change, and the stored creation dates stay.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "MovePromptValues",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing prompt values get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "MovePromptValues",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing prompt values.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "MovePromptValues",
                type: "uniqueidentifier",
                nullable: true);

            // The column is narrowed to 21 characters. A stored value of 22 or more characters
            // aborts the ALTER and, with it, Up.
            migrationBuilder.AlterColumn<string>(
                name: "MovePromptType",
                table: "MovePrompts",
                type: "nvarchar(21)",
                maxLength: 21,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // This is a default-only change on MovePrompts.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "MovePrompts",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing prompts get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "MovePrompts",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so existing prompts hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "MovePrompts",
                type: "uniqueidentifier",
                nullable: true);

            // The column is narrowed to 34 characters under the same rule as the other type-name
            // columns.
            migrationBuilder.AlterColumn<string>(
                name: "MoveOperationRuleType",
                table: "MoveOperationRules",
                type: "nvarchar(34)",
                maxLength: 34,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // This is a default-only change, and Down removes it.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "MoveOperationRules",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing rules get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "MoveOperationRules",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing rules.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "MoveOperationRules",
                type: "uniqueidentifier",
                nullable: true);

            // Modules gains only this column, and existing rows hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "Modules",
                type: "uniqueidentifier",
                nullable: true);

            // The column is added as NOT NULL with a default, so existing prompts get the minimum
            // DateTimeOffset. Down drops it again.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "IssueReturnPrompts",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Existing prompts get the minimum DateTimeOffset as DateModified.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "IssueReturnPrompts",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing prompts. It is separate from the Text
            // column renamed from Type.
            migrationBuilder.AddColumn<string>(
                name: "Name",
                table: "IssueReturnPrompts",
                type: "nvarchar(max)",
                nullable: true);

            // This is nullable, so existing prompts hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "IssueReturnPrompts",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on issuereturn_Zones.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "issuereturn_Zones",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing zones get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "issuereturn_Zones",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing zones.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Zones",
                type: "uniqueidentifier",
                nullable: true);

            // Relaxing to nullable keeps every stored date. Down tightens it back and, because it
            // supplies a default, first fills any NULL written in the meantime with the minimum
            // DateTimeOffset.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateIssued",
                table: "issuereturn_Records",
                type: "datetimeoffset",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // This is a default-only change, and stored creation dates stay.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "issuereturn_Records",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Relaxing to nullable means records may exist without an asset after this step. Down
            // tightens the column again and first fills NULLs with the default it supplies.
            migrationBuilder.AlterColumn<Guid>(
                name: "AssetId",
                table: "issuereturn_Records",
                type: "uniqueidentifier",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier");

            // Existing records get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "issuereturn_Records",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing records.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Records",
                type: "uniqueidentifier",
                nullable: true);

            // The column is NOT NULL with default 0, so every existing record gets Type 0.
            migrationBuilder.AddColumn<int>(
                name: "Type",
                table: "issuereturn_Records",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // This is a default-only change on issuereturn_Activities.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "issuereturn_Activities",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing activities get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "issuereturn_Activities",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so existing activities hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Activities",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on Facilities.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Facilities",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing facilities get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "Facilities",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing facilities.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "Facilities",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on EventTriggers.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "EventTriggers",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // The column is nullable, so existing triggers start with no check. The filtered
            // unique index IX_EventTriggers_CheckId and the foreign key to ReturnChecks are added
            // later.
            migrationBuilder.AddColumn<Guid>(
                name: "CheckId",
                table: "EventTriggers",
                type: "uniqueidentifier",
                nullable: true);

            // Existing triggers get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "EventTriggers",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable here, unlike Events.IsBlocking below, which is NOT NULL with
            // default false. Existing triggers hold NULL.
            migrationBuilder.AddColumn<bool>(
                name: "IsBlocking",
                table: "EventTriggers",
                type: "bit",
                nullable: true);

            // This is free text, and it is NULL for existing triggers.
            migrationBuilder.AddColumn<string>(
                name: "IssueCheckTypeName",
                table: "EventTriggers",
                type: "nvarchar(max)",
                nullable: true);

            // This is a nullable int, and it is NULL for existing triggers.
            migrationBuilder.AddColumn<int>(
                name: "LogicalOperator",
                table: "EventTriggers",
                type: "int",
                nullable: true);

            // This is nullable, so existing triggers hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "EventTriggers",
                type: "uniqueidentifier",
                nullable: true);

            // The column is added as NOT NULL with a default, so every existing criterion gets the
            // minimum DateTimeOffset as its creation date.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "EventTriggerCriteria",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Existing criteria get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "EventTriggerCriteria",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing criteria.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "EventTriggerCriteria",
                type: "uniqueidentifier",
                nullable: true);

            // SQL Server treats datetimeoffset with no precision as datetimeoffset(7), so the
            // stored precision does not change. What changes is the explicit precision and the new
            // minimum-DateTimeOffset default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Timestamp",
                table: "Events",
                type: "datetimeoffset(7)",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Relaxing to nullable keeps every stored value. Down restores NOT NULL and fills
            // NULLs with false first.
            migrationBuilder.AlterColumn<bool>(
                name: "IsOpen",
                table: "Events",
                type: "bit",
                nullable: true,
                oldClrType: typeof(bool),
                oldType: "bit");

            // The type stays nvarchar(max), and only NULL becomes allowed. Down fills NULLs with
            // an empty string before restoring NOT NULL.
            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "Events",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // This is a default-only change on Events.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Events",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // The column is nullable. FK_Events_issuereturn_Activities_ActivityId and
            // IX_Events_ActivityId are added later.
            migrationBuilder.AddColumn<Guid>(
                name: "ActivityId",
                table: "Events",
                type: "uniqueidentifier",
                nullable: true);

            // The column is nullable with a default. Existing events stay NULL because no WITH
            // VALUES is requested, and only inserts that omit DateIssued get the minimum
            // DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateIssued",
                table: "Events",
                type: "datetimeoffset",
                nullable: true,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Existing events get the minimum DateTimeOffset as DateModified.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "Events",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Every existing event gets EventStatus 0.
            migrationBuilder.AddColumn<int>(
                name: "EventStatus",
                table: "Events",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Every existing event gets the 14-character value "TelemetryEvent", which fits the
            // 21-character limit. Later inserts that omit EventType get it as well.
            migrationBuilder.AddColumn<string>(
                name: "EventType",
                table: "Events",
                type: "nvarchar(21)",
                maxLength: 21,
                nullable: false,
                defaultValue: "TelemetryEvent");

            // The column is NOT NULL with default false, so each existing event reads false.
            migrationBuilder.AddColumn<bool>(
                name: "IsBlocking",
                table: "Events",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // The column is nullable, and FK_Events_SensorResults_IssueResultId later links it to
            // SensorResults.
            migrationBuilder.AddColumn<Guid>(
                name: "IssueResultId",
                table: "Events",
                type: "uniqueidentifier",
                nullable: true);

            // This is nullable, so existing events hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "Events",
                type: "uniqueidentifier",
                nullable: true);

            // This is a nullable int, separate from the EventType string column, and existing
            // events hold NULL.
            migrationBuilder.AddColumn<int>(
                name: "Type",
                table: "Events",
                type: "int",
                nullable: true);

            // The column is nullable and is linked to Users by FK_Events_Users_UserId later.
            migrationBuilder.AddColumn<Guid>(
                name: "UserId",
                table: "Events",
                type: "uniqueidentifier",
                nullable: true);

            // The column is nullable and is linked to issuereturn_Zones by
            // FK_Events_issuereturn_Zones_ZoneId later.
            migrationBuilder.AddColumn<Guid>(
                name: "ZoneId",
                table: "Events",
                type: "uniqueidentifier",
                nullable: true);

            // The column is narrowed to 21 characters, and a longer stored value aborts the ALTER.
            migrationBuilder.AlterColumn<string>(
                name: "EndpointType",
                table: "Endpoints",
                type: "nvarchar(21)",
                maxLength: 21,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // This is a default-only change on Endpoints.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Endpoints",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // This is nullable text, so existing endpoints hold NULL.
            migrationBuilder.AddColumn<string>(
                name: "AccessToken",
                table: "Endpoints",
                type: "nvarchar(max)",
                nullable: true);

            // This is nullable text, and it is NULL for existing endpoints.
            migrationBuilder.AddColumn<string>(
                name: "ComPort",
                table: "Endpoints",
                type: "nvarchar(max)",
                nullable: true);

            // Existing endpoints get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "Endpoints",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable text, so existing endpoints hold NULL.
            migrationBuilder.AddColumn<string>(
                name: "Host",
                table: "Endpoints",
                type: "nvarchar(max)",
                nullable: true);

            // This is a nullable int, and it is NULL for existing endpoints.
            migrationBuilder.AddColumn<int>(
                name: "Mode",
                table: "Endpoints",
                type: "int",
                nullable: true);

            // This is nullable text, so existing endpoints hold NULL.
            migrationBuilder.AddColumn<string>(
                name: "Name",
                table: "Endpoints",
                type: "nvarchar(max)",
                nullable: true);

            // This is nullable text, and it is NULL for existing endpoints.
            migrationBuilder.AddColumn<string>(
                name: "ServerUrl",
                table: "Endpoints",
                type: "nvarchar(max)",
                nullable: true);

            // This is nullable, so existing endpoints hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "Endpoints",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on DoseLimits.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "DoseLimits",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing dose limits get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "DoseLimits",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is a nullable bit, so it is NULL for existing limits.
            migrationBuilder.AddColumn<bool>(
                name: "IsClassified",
                table: "DoseLimits",
                type: "bit",
                nullable: true);

            // The column is NOT NULL with default 0, so all existing dose limits share Period 0
            // until updated.
            migrationBuilder.AddColumn<int>(
                name: "Period",
                table: "DoseLimits",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // This is nullable, so existing limits hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "DoseLimits",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on DisplaySettings.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "DisplaySettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // This is nullable text, so existing display settings hold NULL.
            migrationBuilder.AddColumn<string>(
                name: "CountRateUnit",
                table: "DisplaySettings",
                type: "nvarchar(max)",
                nullable: true);

            // Existing display settings get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "DisplaySettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable text, and it is NULL for existing display settings.
            migrationBuilder.AddColumn<string>(
                name: "RadioactivityUnit",
                table: "DisplaySettings",
                type: "nvarchar(max)",
                nullable: true);

            // This is nullable, so existing display settings hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "DisplaySettings",
                type: "uniqueidentifier",
                nullable: true);

            // The column is nullable, and the foreign key to Companies and
            // IX_DbEntityTags_CompanyId are added later. All rows start NULL, so the foreign key's
            // check of existing rows passes.
            migrationBuilder.AddColumn<Guid>(
                name: "CompanyId",
                table: "DbEntityTags",
                type: "uniqueidentifier",
                nullable: true);

            // The column starts NULL, and it gets an index and a foreign key to Departments later.
            migrationBuilder.AddColumn<Guid>(
                name: "DepartmentId",
                table: "DbEntityTags",
                type: "uniqueidentifier",
                nullable: true);

            // This is nullable, so existing tags hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "DbEntityTags",
                type: "uniqueidentifier",
                nullable: true);

            // The column starts NULL, and it gets an index and a foreign key to Users later.
            migrationBuilder.AddColumn<Guid>(
                name: "UserId",
                table: "DbEntityTags",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on Customers.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Customers",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing customers get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "Customers",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so existing customers hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "Customers",
                type: "uniqueidentifier",
                nullable: true);

            // The column is bounded at 100 characters, so it can be a key column of the composite
            // index created later; SQL Server does not accept nvarchar(max) as an index key.
            // Existing rows hold NULL.
            migrationBuilder.AddColumn<string>(
                name: "EntityClrTypeFullName",
                table: "ChangeHistory",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: true);

            // This is nullable, so existing history rows hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "ChangeHistory",
                type: "uniqueidentifier",
                nullable: true);

            // The column is nullable. FK_ChangeHistory_Users_UserId and IX_ChangeHistory_UserId
            // come later.
            migrationBuilder.AddColumn<Guid>(
                name: "UserId",
                table: "ChangeHistory",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on BatchMoveRecords.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "BatchMoveRecords",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing batch move records get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "BatchMoveRecords",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing batch move records.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "BatchMoveRecords",
                type: "uniqueidentifier",
                nullable: true);

            // The column is narrowed to 34 characters, and a longer stored value aborts the ALTER.
            migrationBuilder.AlterColumn<string>(
                name: "BatchMoveCriterionType",
                table: "BatchMoveCriteria",
                type: "nvarchar(34)",
                maxLength: 34,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // The column is added as NOT NULL with a default, so existing criteria get the minimum
            // DateTimeOffset as their creation date.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "BatchMoveCriteria",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Existing criteria get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "BatchMoveCriteria",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so existing criteria hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "BatchMoveCriteria",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on BatchMoveChecklists.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "BatchMoveChecklists",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing checklists get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "BatchMoveChecklists",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing checklists.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "BatchMoveChecklists",
                type: "uniqueidentifier",
                nullable: true);

            // AssetTypes gains only this column, and existing rows hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "AssetTypes",
                type: "uniqueidentifier",
                nullable: true);

            // The column is nullable and points at ReferencePoints, which is only created further
            // down, so its foreign key is added after the CreateTable calls.
            migrationBuilder.AddColumn<Guid>(
                name: "CenterPointId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            // This is a nullable self-reference to another Assets row, enforced by
            // FK_Assets_Assets_ClosedRadEyeId at the end of Up.
            migrationBuilder.AddColumn<Guid>(
                name: "ClosedRadEyeId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            // This is the same kind of nullable self-reference as ClosedRadEyeId, with its own
            // index and foreign key later.
            migrationBuilder.AddColumn<Guid>(
                name: "OpenRadEyeId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            // This is free text, and it is NULL for existing assets.
            migrationBuilder.AddColumn<string>(
                name: "Owner",
                table: "Assets",
                type: "nvarchar(max)",
                nullable: true);

            // This is a nullable link to a parent asset. The foreign key added later uses
            // Restrict, so a parent cannot be deleted while children point at it.
            migrationBuilder.AddColumn<Guid>(
                name: "ParentId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            // This is the first of three nullable self-references to Assets, and each gets its own
            // index and foreign key later.
            migrationBuilder.AddColumn<Guid>(
                name: "Person1DosemeterId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            // This is the second of the three nullable dosemeter references, and it is NULL for
            // every existing asset.
            migrationBuilder.AddColumn<Guid>(
                name: "Person2DosemeterId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            // This is the third dosemeter reference, and it starts NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "Person3DosemeterId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            // This is free text, and it is NULL for existing assets.
            migrationBuilder.AddColumn<string>(
                name: "RegistrationDetails",
                table: "Assets",
                type: "nvarchar(max)",
                nullable: true);

            // This is nullable, so existing assets hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            // This is a default-only change on Addresses.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Addresses",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing addresses get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "Addresses",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so it is NULL for existing addresses.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "Addresses",
                type: "uniqueidentifier",
                nullable: true);

            // This is the only change to ActivityQualificationType, and existing rows hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "ActivityQualificationType",
                type: "uniqueidentifier",
                nullable: true);

            // This is the only change to ActivityIssueReturnPrompt, and existing rows hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "ActivityIssueReturnPrompt",
                type: "uniqueidentifier",
                nullable: true);

            // 450 nvarchar characters take at most 900 bytes, which fits SQL Server's index key
            // size limits. A stored token longer than 450 characters aborts this ALTER, and
            // nullability is unchanged.
            migrationBuilder.AlterColumn<string>(
                name: "Token",
                table: "AccessTokens",
                type: "nvarchar(450)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // This is a default-only change on AccessTokens.DateCreated.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "AccessTokens",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Existing tokens get the minimum DateTimeOffset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "AccessTokens",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable, so existing tokens hold NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceModifiedId",
                table: "AccessTokens",
                type: "uniqueidentifier",
                nullable: true);

            // This table is created first among the new tables because LiveFeeds has a required
            // foreign key to it, and it references no other table. IsDeleted, IsEnabled,
            // PathStatus, PtzStatus and both Supports flags are NOT NULL with no default, so every
            // insert must supply them.
            migrationBuilder.CreateTable(
                name: "LiveFeedStatuses",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsEnabled = table.Column<bool>(type: "bit", nullable: false),
                    PathStatus = table.Column<int>(type: "int", nullable: false),
                    PtzStatus = table.Column<int>(type: "int", nullable: false),
                    SupportsPanTilt = table.Column<bool>(type: "bit", nullable: false),
                    SupportsZoom = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key is declared without NONCLUSTERED, so SQL Server makes it the
                    // clustered index on ID.
                    table.PrimaryKey("PK_LiveFeedStatuses", x => x.ID);
                });

            // MapLayers references the existing Customers and Facilities tables, and both links
            // are nullable. DomainId is a required GUID with no foreign key.
            migrationBuilder.CreateTable(
                name: "MapLayers",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsEnabled = table.Column<bool>(type: "bit", nullable: false),
                    LayerId = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    MapType = table.Column<int>(type: "int", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Token = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // This is a clustered primary key on the GUID ID.
                    table.PrimaryKey("PK_MapLayers", x => x.ID);
                    // On SQL Server, Restrict is emitted as NO ACTION, so deleting a customer that
                    // a map layer still names fails. A NULL CustomerId is not checked.
                    table.ForeignKey(
                        name: "FK_MapLayers_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The same rule applies for facilities: a facility named by a map layer cannot
                    // be deleted.
                    table.ForeignKey(
                        name: "FK_MapLayers_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This table must exist before LiveFeeds, whose MediaServerId is a required reference
            // to it. Port, ContentPort, AuthenticationType, MediaServerType and Status are NOT
            // NULL ints with no default, so inserts must set them.
            migrationBuilder.CreateTable(
                name: "MediaServers",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AuthenticationType = table.Column<int>(type: "int", nullable: false),
                    ContentPort = table.Column<int>(type: "int", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Host = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    MediaServerType = table.Column<int>(type: "int", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Password = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Port = table.Column<int>(type: "int", nullable: false),
                    Status = table.Column<int>(type: "int", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Token = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserName = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // This is a clustered primary key on ID.
                    table.PrimaryKey("PK_MediaServers", x => x.ID);
                    // Deleting a customer fails while a media server references it.
                    table.ForeignKey(
                        name: "FK_MediaServers_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Deleting a facility fails while a media server references it.
                    table.ForeignKey(
                        name: "FK_MediaServers_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This table is created before SamplePoints and SamplePointRequests, which reference
            // it, and before the Assets CenterPointId foreign key added at the end of Up.
            // ReferencePointType is NOT NULL, up to 21 characters, with no default. The coordinate
            // columns are all nullable.
            migrationBuilder.CreateTable(
                name: "ReferencePoints",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Latitude = table.Column<double>(type: "float", nullable: true),
                    Longitude = table.Column<double>(type: "float", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ReferencePointType = table.Column<string>(type: "nvarchar(21)", maxLength: 21, nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    X = table.Column<double>(type: "float", nullable: true),
                    Y = table.Column<double>(type: "float", nullable: true),
                    Z = table.Column<double>(type: "float", nullable: true)
                },
                constraints: table =>
                {
                    // This is a clustered primary key on ID.
                    table.PrimaryKey("PK_ReferencePoints", x => x.ID);
                    // A customer referenced by a reference point cannot be deleted.
                    table.ForeignKey(
                        name: "FK_ReferencePoints_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A facility referenced by a reference point cannot be deleted.
                    table.ForeignKey(
                        name: "FK_ReferencePoints_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This table has no foreign keys and is created before SystemAlerts, which requires
            // one of its rows. Color holds at most 9 characters, and Priority is a required int
            // with no default.
            migrationBuilder.CreateTable(
                name: "SystemAlertLevels",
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
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Priority = table.Column<int>(type: "int", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // This is a clustered primary key on ID.
                    table.PrimaryKey("PK_SystemAlertLevels", x => x.ID);
                });

            // This is created only after LiveFeedStatuses and MediaServers exist, because StatusId
            // and MediaServerId are NOT NULL references to them, so each feed needs both rows
            // first. The unique index on StatusId added later allows only one feed per status row.
            migrationBuilder.CreateTable(
                name: "LiveFeeds",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    MediaServerId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PathName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PtzIpAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PtzPassword = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PtzProtocol = table.Column<int>(type: "int", nullable: false),
                    PtzUserName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RtspEndpoint = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    StatusId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // This is a clustered primary key on ID.
                    table.PrimaryKey("PK_LiveFeeds", x => x.ID);
                    // A customer with live feeds cannot be deleted.
                    table.ForeignKey(
                        name: "FK_LiveFeeds_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A facility with live feeds cannot be deleted.
                    table.ForeignKey(
                        name: "FK_LiveFeeds_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // While a feed points at a status row, deleting that status fails. Because
                    // StatusId cannot be NULL, the feed has to be deleted first.
                    table.ForeignKey(
                        name: "FK_LiveFeeds_LiveFeedStatuses_StatusId",
                        column: x => x.StatusId,
                        principalTable: "LiveFeedStatuses",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The same rule applies to media servers: a server that still has feeds cannot
                    // be deleted.
                    table.ForeignKey(
                        name: "FK_LiveFeeds_MediaServers_MediaServerId",
                        column: x => x.MediaServerId,
                        principalTable: "MediaServers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This table depends on Assets, Customers, Facilities, ReferencePoints and Users, so
            // it is created after ReferencePoints. SensorId and UserId are required. CenterPointId
            // and ReferencePointId are two independent optional links to ReferencePoints.
            migrationBuilder.CreateTable(
                name: "SamplePoints",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CenterPointId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DegreesFromCenter = table.Column<double>(type: "float", nullable: true),
                    DistanceFromCenterKm = table.Column<double>(type: "float", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    FaultedReason = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Latitude = table.Column<double>(type: "float", nullable: true),
                    Longitude = table.Column<double>(type: "float", nullable: true),
                    ReferencePointId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SamplePointType = table.Column<string>(type: "nvarchar(21)", maxLength: 21, nullable: false),
                    SensorId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Status = table.Column<int>(type: "int", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Timestamp = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    X = table.Column<double>(type: "float", nullable: true),
                    Y = table.Column<double>(type: "float", nullable: true),
                    Z = table.Column<double>(type: "float", nullable: true)
                },
                constraints: table =>
                {
                    // This is a clustered primary key on ID.
                    table.PrimaryKey("PK_SamplePoints", x => x.ID);
                    // SensorId points at an Assets row, so an asset used as a sample point's
                    // sensor cannot be deleted.
                    table.ForeignKey(
                        name: "FK_SamplePoints_Assets_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A customer referenced by sample points cannot be deleted.
                    table.ForeignKey(
                        name: "FK_SamplePoints_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A facility referenced by sample points cannot be deleted.
                    table.ForeignKey(
                        name: "FK_SamplePoints_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // No onDelete is given, so EF Core uses NoAction. Like Restrict on SQL Server,
                    // this makes deleting a referenced reference point fail while this row points
                    // at it.
                    table.ForeignKey(
                        name: "FK_SamplePoints_ReferencePoints_CenterPointId",
                        column: x => x.CenterPointId,
                        principalTable: "ReferencePoints",
                        principalColumn: "ID");
                    // This is the second link to ReferencePoints, also non-cascading, so a
                    // reference point named here cannot be deleted either.
                    table.ForeignKey(
                        name: "FK_SamplePoints_ReferencePoints_ReferencePointId",
                        column: x => x.ReferencePointId,
                        principalTable: "ReferencePoints",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The user is required, so deleting a user who has sample points fails.
                    table.ForeignKey(
                        name: "FK_SamplePoints_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This is created after SystemAlertLevels because AlertLevelId is a required reference
            // to it. DateStarted is NOT NULL with the minimum-DateTimeOffset default, while
            // DateEnded is nullable.
            migrationBuilder.CreateTable(
                name: "SystemAlerts",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AlertLevelId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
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
                    Message = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // This is a clustered primary key on ID.
                    table.PrimaryKey("PK_SystemAlerts", x => x.ID);
                    // A customer with system alerts cannot be deleted.
                    table.ForeignKey(
                        name: "FK_SystemAlerts_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A facility with system alerts cannot be deleted.
                    table.ForeignKey(
                        name: "FK_SystemAlerts_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // An alert level that alerts still point at cannot be deleted.
                    table.ForeignKey(
                        name: "FK_SystemAlerts_SystemAlertLevels_AlertLevelId",
                        column: x => x.AlertLevelId,
                        principalTable: "SystemAlertLevels",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This is created after SamplePoints, because SamplePointId is required. Unlike the
            // other new tables, Timestamp here is datetime2, so no offset is stored.
            migrationBuilder.CreateTable(
                name: "SamplePointMeasurements",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SampleNumber = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SamplePointId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SensorId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Timestamp = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // This is a clustered primary key on ID.
                    table.PrimaryKey("PK_SamplePointMeasurements", x => x.ID);
                    // The sensor is required, and an asset cannot be deleted while measurements
                    // refer to it.
                    table.ForeignKey(
                        name: "FK_SamplePointMeasurements_Assets_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Restrict means a sample point with measurements cannot be deleted until its
                    // measurements are removed.
                    table.ForeignKey(
                        name: "FK_SamplePointMeasurements_SamplePoints_SamplePointId",
                        column: x => x.SamplePointId,
                        principalTable: "SamplePoints",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This table is created last because it references both SamplePoints and
            // ReferencePoints. SamplePointId is optional here while SensorId is required, and
            // SamplePointRequestType is NOT NULL, up to 34 characters.
            migrationBuilder.CreateTable(
                name: "SamplePointRequests",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Latitude = table.Column<double>(type: "float", nullable: true),
                    Longitude = table.Column<double>(type: "float", nullable: true),
                    ReferencePointId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SamplePointId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SamplePointRequestType = table.Column<string>(type: "nvarchar(34)", maxLength: 34, nullable: false),
                    SensorId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    State = table.Column<int>(type: "int", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    X = table.Column<double>(type: "float", nullable: true),
                    Y = table.Column<double>(type: "float", nullable: true),
                    Z = table.Column<double>(type: "float", nullable: true)
                },
                constraints: table =>
                {
                    // This is a clustered primary key on ID.
                    table.PrimaryKey("PK_SamplePointRequests", x => x.ID);
                    // An asset used as a request's sensor cannot be deleted.
                    table.ForeignKey(
                        name: "FK_SamplePointRequests_Assets_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A customer referenced by requests cannot be deleted.
                    table.ForeignKey(
                        name: "FK_SamplePointRequests_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A facility referenced by requests cannot be deleted.
                    table.ForeignKey(
                        name: "FK_SamplePointRequests_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // This is the only cascading link among the new tables: deleting a reference
                    // point deletes every request that names it. That delete is still blocked if
                    // SamplePoints or Assets rows reference the point, since those links do not
                    // cascade.
                    table.ForeignKey(
                        name: "FK_SamplePointRequests_ReferencePoints_ReferencePointId",
                        column: x => x.ReferencePointId,
                        principalTable: "ReferencePoints",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                    // A sample point that requests still point at cannot be deleted. NULL
                    // SamplePointIds are not checked.
                    table.ForeignKey(
                        name: "FK_SamplePointRequests_SamplePoints_SamplePointId",
                        column: x => x.SamplePointId,
                        principalTable: "SamplePoints",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // The index is non-unique, so many users can share a company. It also lets SQL Server
            // check FK_Users_Companies_CompanyId on a company delete without scanning Users.
            migrationBuilder.CreateIndex(
                name: "IX_Users_CompanyId",
                table: "Users",
                column: "CompanyId");

            // This indexes the day-limit reference that FK_Users_DoseLimits_DayDoseLimitId checks.
            migrationBuilder.CreateIndex(
                name: "IX_Users_DayDoseLimitId",
                table: "Users",
                column: "DayDoseLimitId");

            // This is a non-unique index backing the Departments foreign key on Users.
            migrationBuilder.CreateIndex(
                name: "IX_Users_DepartmentId",
                table: "Users",
                column: "DepartmentId");

            // This indexes the month-limit reference, and many users may share one limit.
            migrationBuilder.CreateIndex(
                name: "IX_Users_MonthDoseLimitId",
                table: "Users",
                column: "MonthDoseLimitId");

            // This is a non-unique index backing the OccupationalCategories foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_Users_OccupationalCategoryId",
                table: "Users",
                column: "OccupationalCategoryId");

            // This indexes the quarter-limit reference used by its DoseLimits foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_Users_QuarterDoseLimitId",
                table: "Users",
                column: "QuarterDoseLimitId");

            // The index must be non-unique, because every existing user carries the same default
            // RoleId and a unique index would reject that.
            migrationBuilder.CreateIndex(
                name: "IX_Users_RoleId",
                table: "Users",
                column: "RoleId");

            // This indexes the column produced by renaming DoseLimitId, so that rename must run
            // before it.
            migrationBuilder.CreateIndex(
                name: "IX_Users_YearDoseLimitId",
                table: "Users",
                column: "YearDoseLimitId");

            // The filter makes the index unique only among non-null values: any number of triggers
            // may have no check, but two triggers naming the same check are rejected. Without the
            // filter, SQL Server would allow only one NULL in a unique index.
            migrationBuilder.CreateIndex(
                name: "IX_EventTriggers_CheckId",
                table: "EventTriggers",
                column: "CheckId",
                unique: true,
                filter: "[CheckId] IS NOT NULL");

            // This is a non-unique index backing FK_Events_issuereturn_Activities_ActivityId.
            migrationBuilder.CreateIndex(
                name: "IX_Events_ActivityId",
                table: "Events",
                column: "ActivityId");

            // This is a non-unique index backing the SensorResults foreign key on Events.
            migrationBuilder.CreateIndex(
                name: "IX_Events_IssueResultId",
                table: "Events",
                column: "IssueResultId");

            // This is a non-unique index on Events.UserId for its Users foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_Events_UserId",
                table: "Events",
                column: "UserId");

            // This is a non-unique index on Events.ZoneId for its zone foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_Events_ZoneId",
                table: "Events",
                column: "ZoneId");

            // This is a non-unique index for the Companies foreign key on DbEntityTags.
            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_CompanyId",
                table: "DbEntityTags",
                column: "CompanyId");

            // This is a non-unique index for the Departments foreign key on DbEntityTags.
            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_DepartmentId",
                table: "DbEntityTags",
                column: "DepartmentId");

            // This is a non-unique index for the Users foreign key on DbEntityTags.
            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_UserId",
                table: "DbEntityTags",
                column: "UserId");

            // The key order is ChangeType, then EntityClrTypeFullName, then Timestamp, so a seek
            // can use it for filters that fix the first two and take a Timestamp range. A filter
            // on Timestamp alone cannot seek here; the single-column index below covers that case.
            migrationBuilder.CreateIndex(
                name: "IX_ChangeHistory_ChangeType_EntityClrTypeFullName_Timestamp",
                table: "ChangeHistory",
                columns: new[] { "ChangeType", "EntityClrTypeFullName", "Timestamp" });

            // This names the column renamed from ResponseFinishedAt, so that rename must already
            // have run.
            migrationBuilder.CreateIndex(
                name: "IX_ChangeHistory_Timestamp",
                table: "ChangeHistory",
                column: "Timestamp");

            // This indexes the new ChangeHistory.UserId for its Users foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_ChangeHistory_UserId",
                table: "ChangeHistory",
                column: "UserId");

            // This indexes the Assets link to ReferencePoints, and many assets may share one
            // center point.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_CenterPointId",
                table: "Assets",
                column: "CenterPointId");

            // This is a non-unique index on the ClosedRadEye self-reference.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_ClosedRadEyeId",
                table: "Assets",
                column: "ClosedRadEyeId");

            // This is a non-unique index on the OpenRadEye self-reference.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_OpenRadEyeId",
                table: "Assets",
                column: "OpenRadEyeId");

            // This lets SQL Server find child assets when checking whether a parent can be
            // deleted.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_ParentId",
                table: "Assets",
                column: "ParentId");

            // This indexes the first dosemeter self-reference.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_Person1DosemeterId",
                table: "Assets",
                column: "Person1DosemeterId");

            // This indexes the second dosemeter self-reference.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_Person2DosemeterId",
                table: "Assets",
                column: "Person2DosemeterId");

            // This indexes the third dosemeter self-reference.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_Person3DosemeterId",
                table: "Assets",
                column: "Person3DosemeterId");

            // This indexes LiveFeeds.CustomerId for its Customers foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_LiveFeeds_CustomerId",
                table: "LiveFeeds",
                column: "CustomerId");

            // The index is non-unique, so rows that share a DateSyncModified value, such as the
            // minimum default, can coexist.
            migrationBuilder.CreateIndex(
                name: "IX_LiveFeeds_DateSyncModified",
                table: "LiveFeeds",
                column: "DateSyncModified");

            // This indexes LiveFeeds.FacilityId for its Facilities foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_LiveFeeds_FacilityId",
                table: "LiveFeeds",
                column: "FacilityId");

            // This is non-unique, so one media server can carry many feeds.
            migrationBuilder.CreateIndex(
                name: "IX_LiveFeeds_MediaServerId",
                table: "LiveFeeds",
                column: "MediaServerId");

            // The index is unique without a filter. Because StatusId is NOT NULL, each
            // LiveFeedStatuses row can belong to at most one feed, and a second feed naming the
            // same status is rejected.
            migrationBuilder.CreateIndex(
                name: "IX_LiveFeeds_StatusId",
                table: "LiveFeeds",
                column: "StatusId",
                unique: true);

            // This is a non-unique index on the sync timestamp of LiveFeedStatuses.
            migrationBuilder.CreateIndex(
                name: "IX_LiveFeedStatuses_DateSyncModified",
                table: "LiveFeedStatuses",
                column: "DateSyncModified");

            // This indexes MapLayers.CustomerId for its foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_MapLayers_CustomerId",
                table: "MapLayers",
                column: "CustomerId");

            // This is a non-unique index on the MapLayers sync timestamp.
            migrationBuilder.CreateIndex(
                name: "IX_MapLayers_DateSyncModified",
                table: "MapLayers",
                column: "DateSyncModified");

            // This indexes MapLayers.FacilityId for its foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_MapLayers_FacilityId",
                table: "MapLayers",
                column: "FacilityId");

            // This indexes MediaServers.CustomerId for its foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_MediaServers_CustomerId",
                table: "MediaServers",
                column: "CustomerId");

            // This is a non-unique index on the MediaServers sync timestamp.
            migrationBuilder.CreateIndex(
                name: "IX_MediaServers_DateSyncModified",
                table: "MediaServers",
                column: "DateSyncModified");

            // This indexes MediaServers.FacilityId for its foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_MediaServers_FacilityId",
                table: "MediaServers",
                column: "FacilityId");

            // This indexes ReferencePoints.CustomerId for its foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_ReferencePoints_CustomerId",
                table: "ReferencePoints",
                column: "CustomerId");

            // This is a non-unique index on the ReferencePoints sync timestamp.
            migrationBuilder.CreateIndex(
                name: "IX_ReferencePoints_DateSyncModified",
                table: "ReferencePoints",
                column: "DateSyncModified");

            // This indexes ReferencePoints.FacilityId for its foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_ReferencePoints_FacilityId",
                table: "ReferencePoints",
                column: "FacilityId");

            // This is a non-unique index on the measurement sync timestamp.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePointMeasurements_DateSyncModified",
                table: "SamplePointMeasurements",
                column: "DateSyncModified");

            // This lets SQL Server find a sample point's measurements when checking whether that
            // point can be deleted.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePointMeasurements_SamplePointId",
                table: "SamplePointMeasurements",
                column: "SamplePointId");

            // This indexes the required sensor reference on measurements.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePointMeasurements_SensorId",
                table: "SamplePointMeasurements",
                column: "SensorId");

            // This indexes SamplePointRequests.CustomerId for its foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_CustomerId",
                table: "SamplePointRequests",
                column: "CustomerId");

            // This is a non-unique index on the request sync timestamp.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_DateSyncModified",
                table: "SamplePointRequests",
                column: "DateSyncModified");

            // This indexes SamplePointRequests.FacilityId for its foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_FacilityId",
                table: "SamplePointRequests",
                column: "FacilityId");

            // This supports the cascading delete from ReferencePoints, which has to find every
            // request naming the deleted point.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_ReferencePointId",
                table: "SamplePointRequests",
                column: "ReferencePointId");

            // This indexes the optional SamplePointId, and NULLs are allowed in a non-unique
            // index.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_SamplePointId",
                table: "SamplePointRequests",
                column: "SamplePointId");

            // This indexes the required sensor reference on requests.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_SensorId",
                table: "SamplePointRequests",
                column: "SensorId");

            // This indexes the center-point link from SamplePoints to ReferencePoints.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_CenterPointId",
                table: "SamplePoints",
                column: "CenterPointId");

            // This indexes SamplePoints.CustomerId for its foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_CustomerId",
                table: "SamplePoints",
                column: "CustomerId");

            // This is a non-unique index on the SamplePoints sync timestamp.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_DateSyncModified",
                table: "SamplePoints",
                column: "DateSyncModified");

            // This indexes SamplePoints.FacilityId for its foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_FacilityId",
                table: "SamplePoints",
                column: "FacilityId");

            // This indexes the second link from SamplePoints to ReferencePoints.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_ReferencePointId",
                table: "SamplePoints",
                column: "ReferencePointId");

            // This indexes the required sensor reference on SamplePoints.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_SensorId",
                table: "SamplePoints",
                column: "SensorId");

            // This indexes the required user reference on SamplePoints.
            migrationBuilder.CreateIndex(
                name: "IX_SamplePoints_UserId",
                table: "SamplePoints",
                column: "UserId");

            // This is a non-unique index on the alert-level sync timestamp.
            migrationBuilder.CreateIndex(
                name: "IX_SystemAlertLevels_DateSyncModified",
                table: "SystemAlertLevels",
                column: "DateSyncModified");

            // This is non-unique, so many alerts can share one level.
            migrationBuilder.CreateIndex(
                name: "IX_SystemAlerts_AlertLevelId",
                table: "SystemAlerts",
                column: "AlertLevelId");

            // This indexes SystemAlerts.CustomerId for its foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_SystemAlerts_CustomerId",
                table: "SystemAlerts",
                column: "CustomerId");

            // This is a non-unique index on the SystemAlerts sync timestamp.
            migrationBuilder.CreateIndex(
                name: "IX_SystemAlerts_DateSyncModified",
                table: "SystemAlerts",
                column: "DateSyncModified");

            // This indexes SystemAlerts.FacilityId for its foreign key; it is the last index Up
            // creates.
            migrationBuilder.CreateIndex(
                name: "IX_SystemAlerts_FacilityId",
                table: "SystemAlerts",
                column: "FacilityId");

            // This is a self-reference with no onDelete, so EF Core uses NoAction: an asset that
            // another asset names as ClosedRadEye cannot be deleted. All existing rows are NULL
            // here, so adding the constraint passes its check.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_ClosedRadEyeId",
                table: "Assets",
                column: "ClosedRadEyeId",
                principalTable: "Assets",
                principalColumn: "ID");

            // This is the same NoAction self-reference for OpenRadEyeId.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_OpenRadEyeId",
                table: "Assets",
                column: "OpenRadEyeId",
                principalTable: "Assets",
                principalColumn: "ID");

            // Restrict behaves like NoAction on SQL Server, so deleting a parent asset fails while
            // child assets point to it.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_ParentId",
                table: "Assets",
                column: "ParentId",
                principalTable: "Assets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // This is a NoAction self-reference, and existing values are all NULL.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_Person1DosemeterId",
                table: "Assets",
                column: "Person1DosemeterId",
                principalTable: "Assets",
                principalColumn: "ID");

            // This is a NoAction self-reference for the second dosemeter.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_Person2DosemeterId",
                table: "Assets",
                column: "Person2DosemeterId",
                principalTable: "Assets",
                principalColumn: "ID");

            // This is a NoAction self-reference for the third dosemeter.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_Person3DosemeterId",
                table: "Assets",
                column: "Person3DosemeterId",
                principalTable: "Assets",
                principalColumn: "ID");

            // This can only be added now that ReferencePoints exists. Existing assets all hold a
            // NULL CenterPointId, so the check passes.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_ReferencePoints_CenterPointId",
                table: "Assets",
                column: "CenterPointId",
                principalTable: "ReferencePoints",
                principalColumn: "ID");

            // ChangeHistory.UserId starts NULL everywhere, so no existing row has to match Users.
            migrationBuilder.AddForeignKey(
                name: "FK_ChangeHistory_Users_UserId",
                table: "ChangeHistory",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // The new column is all NULL, so the check against Companies passes.
            migrationBuilder.AddForeignKey(
                name: "FK_DbEntityTags_Companies_CompanyId",
                table: "DbEntityTags",
                column: "CompanyId",
                principalTable: "Companies",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // The new column is all NULL, so the check against Departments passes.
            migrationBuilder.AddForeignKey(
                name: "FK_DbEntityTags_Departments_DepartmentId",
                table: "DbEntityTags",
                column: "DepartmentId",
                principalTable: "Departments",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // A user named by a tag cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_DbEntityTags_Users_UserId",
                table: "DbEntityTags",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // With NoAction, a SensorResults row referenced by an event cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_SensorResults_IssueResultId",
                table: "Events",
                column: "IssueResultId",
                principalTable: "SensorResults",
                principalColumn: "ID");

            // A user referenced by events cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_Users_UserId",
                table: "Events",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID");

            // An activity referenced by events cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_issuereturn_Activities_ActivityId",
                table: "Events",
                column: "ActivityId",
                principalTable: "issuereturn_Activities",
                principalColumn: "ID");

            // A zone referenced by events cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_issuereturn_Zones_ZoneId",
                table: "Events",
                column: "ZoneId",
                principalTable: "issuereturn_Zones",
                principalColumn: "ID");

            // Together with the filtered unique index on CheckId, this lets a check be referenced
            // by at most one trigger, and Restrict keeps a referenced check from being deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_EventTriggers_ReturnChecks_CheckId",
                table: "EventTriggers",
                column: "CheckId",
                principalTable: "ReturnChecks",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // Cascade means deleting a SamplePoints row also deletes the Notifications rows that
            // name it. SamplePoints is empty at this point, so any non-null
            // Notifications.SamplePointId makes SQL Server reject this constraint.
            migrationBuilder.AddForeignKey(
                name: "FK_Notifications_SamplePoints_SamplePointId",
                table: "Notifications",
                column: "SamplePointId",
                principalTable: "SamplePoints",
                principalColumn: "ID",
                onDelete: ReferentialAction.Cascade);

            // The new column is all NULL, so existing users pass the check.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_Companies_CompanyId",
                table: "Users",
                column: "CompanyId",
                principalTable: "Companies",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // A department that users point to cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_Departments_DepartmentId",
                table: "Users",
                column: "DepartmentId",
                principalTable: "Departments",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // A dose limit set as a user's day limit cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_DoseLimits_DayDoseLimitId",
                table: "Users",
                column: "DayDoseLimitId",
                principalTable: "DoseLimits",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // A dose limit set as a user's month limit cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_DoseLimits_MonthDoseLimitId",
                table: "Users",
                column: "MonthDoseLimitId",
                principalTable: "DoseLimits",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // A dose limit set as a user's quarter limit cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_DoseLimits_QuarterDoseLimitId",
                table: "Users",
                column: "QuarterDoseLimitId",
                principalTable: "DoseLimits",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // This validates the values carried over by the DoseLimitId rename. Each non-null
            // YearDoseLimitId must match a DoseLimits ID, or Up stops here.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_DoseLimits_YearDoseLimitId",
                table: "Users",
                column: "YearDoseLimitId",
                principalTable: "DoseLimits",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // An occupational category that users point to cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_OccupationalCategories_OccupationalCategoryId",
                table: "Users",
                column: "OccupationalCategoryId",
                principalTable: "OccupationalCategories",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // This checks every user's RoleId, including the fixed default written above, against
            // Roles. It is the last step of Up.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_Roles_RoleId",
                table: "Users",
                column: "RoleId",
                principalTable: "Roles",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down first drops every foreign key that Up added, because the tables and columns
            // they bind are dropped afterwards, and SQL Server refuses to drop a table or column
            // still held by a constraint.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_ClosedRadEyeId",
                table: "Assets");

            // This must go before OpenRadEyeId is dropped below.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_OpenRadEyeId",
                table: "Assets");

            // This must go before ParentId is dropped below.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_ParentId",
                table: "Assets");

            // This must go before Person1DosemeterId is dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_Person1DosemeterId",
                table: "Assets");

            // This must go before Person2DosemeterId is dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_Person2DosemeterId",
                table: "Assets");

            // This must go before Person3DosemeterId is dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_Person3DosemeterId",
                table: "Assets");

            // This must go before ReferencePoints is dropped, since it references that table.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_ReferencePoints_CenterPointId",
                table: "Assets");

            // This must go before ChangeHistory.UserId is dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_ChangeHistory_Users_UserId",
                table: "ChangeHistory");

            // This releases DbEntityTags.CompanyId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_DbEntityTags_Companies_CompanyId",
                table: "DbEntityTags");

            // This releases DbEntityTags.DepartmentId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_DbEntityTags_Departments_DepartmentId",
                table: "DbEntityTags");

            // This releases DbEntityTags.UserId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_DbEntityTags_Users_UserId",
                table: "DbEntityTags");

            // This releases Events.IssueResultId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_Events_SensorResults_IssueResultId",
                table: "Events");

            // This releases Events.UserId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_Events_Users_UserId",
                table: "Events");

            // This releases Events.ActivityId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_Events_issuereturn_Activities_ActivityId",
                table: "Events");

            // This releases Events.ZoneId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_Events_issuereturn_Zones_ZoneId",
                table: "Events");

            // This releases EventTriggers.CheckId and its index for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_EventTriggers_ReturnChecks_CheckId",
                table: "EventTriggers");

            // This must be gone before SamplePoints is dropped. Only the constraint is removed;
            // Notifications.SamplePointId itself is not touched here.
            migrationBuilder.DropForeignKey(
                name: "FK_Notifications_SamplePoints_SamplePointId",
                table: "Notifications");

            // This releases Users.CompanyId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_Companies_CompanyId",
                table: "Users");

            // This releases Users.DepartmentId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_Departments_DepartmentId",
                table: "Users");

            // This releases Users.DayDoseLimitId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_DoseLimits_DayDoseLimitId",
                table: "Users");

            // This releases Users.MonthDoseLimitId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_DoseLimits_MonthDoseLimitId",
                table: "Users");

            // This releases Users.QuarterDoseLimitId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_DoseLimits_QuarterDoseLimitId",
                table: "Users");

            // YearDoseLimitId is not dropped later but renamed back to DoseLimitId, and it no
            // longer has this constraint.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_DoseLimits_YearDoseLimitId",
                table: "Users");

            // This releases Users.OccupationalCategoryId for dropping.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_OccupationalCategories_OccupationalCategoryId",
                table: "Users");

            // Removing this lets Users.RoleId be dropped below.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_Roles_RoleId",
                table: "Users");

            // Tables are dropped dependents first. LiveFeeds goes before LiveFeedStatuses and
            // MediaServers, which it references, and all its rows are lost.
            migrationBuilder.DropTable(
                name: "LiveFeeds");

            // No other table references MapLayers, so it can go at any point once its own keys are
            // gone.
            migrationBuilder.DropTable(
                name: "MapLayers");

            // This must precede SamplePoints, which its SamplePointId references.
            migrationBuilder.DropTable(
                name: "SamplePointMeasurements");

            // This must precede both SamplePoints and ReferencePoints, which it references.
            migrationBuilder.DropTable(
                name: "SamplePointRequests");

            // This must precede SystemAlertLevels, which it references.
            migrationBuilder.DropTable(
                name: "SystemAlerts");

            // This is possible only after LiveFeeds is gone.
            migrationBuilder.DropTable(
                name: "LiveFeedStatuses");

            // This is possible only after LiveFeeds is gone.
            migrationBuilder.DropTable(
                name: "MediaServers");

            // This is possible only after measurements, requests and the Notifications foreign key
            // are gone.
            migrationBuilder.DropTable(
                name: "SamplePoints");

            // This is possible only after SystemAlerts is gone.
            migrationBuilder.DropTable(
                name: "SystemAlertLevels");

            // ReferencePoints is dropped last because SamplePoints, SamplePointRequests and the
            // Assets CenterPointId key all referenced it.
            migrationBuilder.DropTable(
                name: "ReferencePoints");

            // Indexes on Users are dropped before their columns below, since SQL Server will not
            // drop a column that an index still uses.
            migrationBuilder.DropIndex(
                name: "IX_Users_CompanyId",
                table: "Users");

            // This must go before DayDoseLimitId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Users_DayDoseLimitId",
                table: "Users");

            // This must go before DepartmentId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Users_DepartmentId",
                table: "Users");

            // This must go before MonthDoseLimitId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Users_MonthDoseLimitId",
                table: "Users");

            // This must go before OccupationalCategoryId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Users_OccupationalCategoryId",
                table: "Users");

            // This must go before QuarterDoseLimitId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Users_QuarterDoseLimitId",
                table: "Users");

            // This must go before RoleId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Users_RoleId",
                table: "Users");

            // This index is removed here, while the column itself is later renamed back to
            // DoseLimitId rather than dropped.
            migrationBuilder.DropIndex(
                name: "IX_Users_YearDoseLimitId",
                table: "Users");

            // This must go before EventTriggers.CheckId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_EventTriggers_CheckId",
                table: "EventTriggers");

            // This must go before Events.ActivityId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Events_ActivityId",
                table: "Events");

            // This must go before Events.IssueResultId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Events_IssueResultId",
                table: "Events");

            // This must go before Events.UserId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Events_UserId",
                table: "Events");

            // This must go before Events.ZoneId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Events_ZoneId",
                table: "Events");

            // This must go before DbEntityTags.CompanyId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_DbEntityTags_CompanyId",
                table: "DbEntityTags");

            // This must go before DbEntityTags.DepartmentId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_DbEntityTags_DepartmentId",
                table: "DbEntityTags");

            // This must go before DbEntityTags.UserId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_DbEntityTags_UserId",
                table: "DbEntityTags");

            // This must be dropped before EntityClrTypeFullName is removed, since that column is
            // one of its keys. Its other two keys are renamed back rather than dropped.
            migrationBuilder.DropIndex(
                name: "IX_ChangeHistory_ChangeType_EntityClrTypeFullName_Timestamp",
                table: "ChangeHistory");

            // Timestamp is renamed back rather than dropped, but its index goes here.
            migrationBuilder.DropIndex(
                name: "IX_ChangeHistory_Timestamp",
                table: "ChangeHistory");

            // This must go before ChangeHistory.UserId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_ChangeHistory_UserId",
                table: "ChangeHistory");

            // This must go before Assets.CenterPointId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Assets_CenterPointId",
                table: "Assets");

            // This must go before ClosedRadEyeId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Assets_ClosedRadEyeId",
                table: "Assets");

            // This must go before OpenRadEyeId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Assets_OpenRadEyeId",
                table: "Assets");

            // This must go before ParentId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Assets_ParentId",
                table: "Assets");

            // This must go before Person1DosemeterId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Assets_Person1DosemeterId",
                table: "Assets");

            // This must go before Person2DosemeterId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Assets_Person2DosemeterId",
                table: "Assets");

            // This must go before Person3DosemeterId is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Assets_Person3DosemeterId",
                table: "Assets");

            // From here on, each column Up added is dropped and its contents are lost, since
            // nothing in Down copies them elsewhere.
            migrationBuilder.DropColumn(
                name: "AreEventsVisible",
                table: "ViewSettings");

            // The visibility settings stored here are lost.
            migrationBuilder.DropColumn(
                name: "AreReferencePointsVisible",
                table: "ViewSettings");

            // For a column with a default, EF Core's SQL Server DropColumn first drops that
            // default constraint, then the column.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "ViewSettings");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ViewSettings");

            migrationBuilder.DropColumn(
                name: "VehicleDashboardViewSettings_SelectedMapId",
                table: "ViewSettings");

            // This is possible now that IX_Users_CompanyId and FK_Users_Companies_CompanyId are
            // gone.
            migrationBuilder.DropColumn(
                name: "CompanyId",
                table: "Users");

            // Day limits assigned since Up are lost.
            migrationBuilder.DropColumn(
                name: "DayDoseLimitId",
                table: "Users");

            // Department links are lost.
            migrationBuilder.DropColumn(
                name: "DepartmentId",
                table: "Users");

            // The Discriminator values and their empty-string default go with the column.
            migrationBuilder.DropColumn(
                name: "Discriminator",
                table: "Users");

            // InhibitEntry flags and their false default are removed.
            migrationBuilder.DropColumn(
                name: "InhibitEntry",
                table: "Users");

            // Stored initials are lost.
            migrationBuilder.DropColumn(
                name: "Initials",
                table: "Users");

            // Stored middle names are lost.
            migrationBuilder.DropColumn(
                name: "MiddleName",
                table: "Users");

            // Month limits are lost.
            migrationBuilder.DropColumn(
                name: "MonthDoseLimitId",
                table: "Users");

            // Category links are lost.
            migrationBuilder.DropColumn(
                name: "OccupationalCategoryId",
                table: "Users");

            // Quarter limits are lost.
            migrationBuilder.DropColumn(
                name: "QuarterDoseLimitId",
                table: "Users");

            // The fixed-GUID default constraint is dropped together with the column.
            migrationBuilder.DropColumn(
                name: "RoleId",
                table: "Users");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Users");

            // WorkerType values and their 0 default are removed.
            migrationBuilder.DropColumn(
                name: "WorkerType",
                table: "Users");

            // Tags lose DateModified and its default.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Tags");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Tags");

            // Values written to this threshold are lost. The two renamed thresholds stay and are
            // renamed back later.
            migrationBuilder.DropColumn(
                name: "Hp07DoseAlarmThreshold",
                table: "SensorSettings");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorSettings");

            // Each telemetry column Up added to SensorResults is dropped in turn, starting here,
            // and its readings are lost.
            migrationBuilder.DropColumn(
                name: "BatteryLevel",
                table: "SensorResults");

            // Battery alarm flags are lost.
            migrationBuilder.DropColumn(
                name: "BatteryLowAlarm",
                table: "SensorResults");

            // Voltage readings are lost.
            migrationBuilder.DropColumn(
                name: "BatteryVoltage",
                table: "SensorResults");

            // Version strings are lost.
            migrationBuilder.DropColumn(
                name: "BluetoothVersion",
                table: "SensorResults");

            // Daylight-saving values are lost.
            migrationBuilder.DropColumn(
                name: "DaylightSaving",
                table: "SensorResults");

            // Device times and their default are removed.
            migrationBuilder.DropColumn(
                name: "DeviceTime",
                table: "SensorResults");

            // Dose durations are lost.
            migrationBuilder.DropColumn(
                name: "DoseTimeSeconds",
                table: "SensorResults");

            // Firmware strings are lost.
            migrationBuilder.DropColumn(
                name: "FirmwareVersion",
                table: "SensorResults");

            // Hardware strings are lost.
            migrationBuilder.DropColumn(
                name: "HardwareVersion",
                table: "SensorResults");

            // The first dose alarm flags are lost.
            migrationBuilder.DropColumn(
                name: "Hp10DoseAlarm1",
                table: "SensorResults");

            // The second dose alarm flags are lost.
            migrationBuilder.DropColumn(
                name: "Hp10DoseAlarm2",
                table: "SensorResults");

            // Dose alarm thresholds are lost.
            migrationBuilder.DropColumn(
                name: "Hp10DoseAlarmThreshold",
                table: "SensorResults");

            // The first dose-rate alarm flags are lost.
            migrationBuilder.DropColumn(
                name: "Hp10DoseRateAlarm1",
                table: "SensorResults");

            // The second dose-rate alarm flags are lost.
            migrationBuilder.DropColumn(
                name: "Hp10DoseRateAlarm2",
                table: "SensorResults");

            // Dose-rate alarm thresholds are lost.
            migrationBuilder.DropColumn(
                name: "Hp10DoseRateAlarmThreshold",
                table: "SensorResults");

            // Dose-rate warning thresholds are lost.
            migrationBuilder.DropColumn(
                name: "Hp10DoseRateWarningThreshold",
                table: "SensorResults");

            // Issued flags are lost.
            migrationBuilder.DropColumn(
                name: "IsIssued",
                table: "SensorResults");

            // Overrange flags are lost.
            migrationBuilder.DropColumn(
                name: "OverrangeAlarm",
                table: "SensorResults");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorResults");

            // Time-zone values are lost.
            migrationBuilder.DropColumn(
                name: "TimeZone",
                table: "SensorResults");

            // Unit-fault flags are lost.
            migrationBuilder.DropColumn(
                name: "UnitFaultAlarm",
                table: "SensorResults");

            // This undoes the only change to SensorResultAmendments.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorResultAmendments");

            // Readers lose DateModified and its default.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "SensorReaders");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorReaders");

            // DateCreated was added by Up on this table, so Down drops it rather than only
            // removing a default.
            migrationBuilder.DropColumn(
                name: "DateCreated",
                table: "SensorMoveCriteria");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "SensorMoveCriteria");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorMoveCriteria");

            // Criterion values are lost.
            migrationBuilder.DropColumn(
                name: "Value",
                table: "SensorMoveCriteria");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "ScopedSensorSettings");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ScopedSensorSettings");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "ScopedModules");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ScopedModules");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "NotificationTargets");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "NotificationTargets");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "MoveRecords");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "MoveRecords");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "MovePromptValues");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "MovePromptValues");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "MovePrompts");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "MovePrompts");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "MoveOperationRules");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "MoveOperationRules");

            // This undoes the only change to Modules.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Modules");

            // DateCreated was added by Up here, so it is dropped. TimestampTimeUTC is re-added in
            // its place further down.
            migrationBuilder.DropColumn(
                name: "DateCreated",
                table: "IssueReturnPrompts");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "IssueReturnPrompts");

            // Prompt names are lost. The Text column renamed from Type is handled separately.
            migrationBuilder.DropColumn(
                name: "Name",
                table: "IssueReturnPrompts");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "IssueReturnPrompts");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "issuereturn_Zones");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Zones");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "issuereturn_Records");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Records");

            // Record types and their 0 default are removed.
            migrationBuilder.DropColumn(
                name: "Type",
                table: "issuereturn_Records");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "issuereturn_Activities");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Activities");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Facilities");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Facilities");

            // This is possible now that the filtered unique index and the ReturnChecks foreign key
            // are gone.
            migrationBuilder.DropColumn(
                name: "CheckId",
                table: "EventTriggers");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "EventTriggers");

            // Trigger IsBlocking values are lost.
            migrationBuilder.DropColumn(
                name: "IsBlocking",
                table: "EventTriggers");

            // Check type names are lost.
            migrationBuilder.DropColumn(
                name: "IssueCheckTypeName",
                table: "EventTriggers");

            // Logical operators are lost.
            migrationBuilder.DropColumn(
                name: "LogicalOperator",
                table: "EventTriggers");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "EventTriggers");

            // DateCreated was added by Up on this table, so it is dropped.
            migrationBuilder.DropColumn(
                name: "DateCreated",
                table: "EventTriggerCriteria");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "EventTriggerCriteria");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "EventTriggerCriteria");

            // This is possible once its index and foreign key are gone.
            migrationBuilder.DropColumn(
                name: "ActivityId",
                table: "Events");

            // Issue dates and their default are removed.
            migrationBuilder.DropColumn(
                name: "DateIssued",
                table: "Events");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Events");

            // Statuses and their 0 default are removed.
            migrationBuilder.DropColumn(
                name: "EventStatus",
                table: "Events");

            // The "TelemetryEvent" default is dropped with the column.
            migrationBuilder.DropColumn(
                name: "EventType",
                table: "Events");

            // Event IsBlocking values and their false default are removed.
            migrationBuilder.DropColumn(
                name: "IsBlocking",
                table: "Events");

            // This is possible once its index and foreign key are gone.
            migrationBuilder.DropColumn(
                name: "IssueResultId",
                table: "Events");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Events");

            // Event Type values are lost.
            migrationBuilder.DropColumn(
                name: "Type",
                table: "Events");

            // This is possible once its index and foreign key are gone.
            migrationBuilder.DropColumn(
                name: "UserId",
                table: "Events");

            // This is possible once its index and foreign key are gone.
            migrationBuilder.DropColumn(
                name: "ZoneId",
                table: "Events");

            // Stored access tokens are lost.
            migrationBuilder.DropColumn(
                name: "AccessToken",
                table: "Endpoints");

            // COM port values are lost.
            migrationBuilder.DropColumn(
                name: "ComPort",
                table: "Endpoints");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Endpoints");

            // Host values are lost.
            migrationBuilder.DropColumn(
                name: "Host",
                table: "Endpoints");

            // Mode values are lost.
            migrationBuilder.DropColumn(
                name: "Mode",
                table: "Endpoints");

            // Endpoint names are lost.
            migrationBuilder.DropColumn(
                name: "Name",
                table: "Endpoints");

            // Server URLs are lost.
            migrationBuilder.DropColumn(
                name: "ServerUrl",
                table: "Endpoints");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Endpoints");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "DoseLimits");

            // Classification flags are lost.
            migrationBuilder.DropColumn(
                name: "IsClassified",
                table: "DoseLimits");

            // Periods and their 0 default are removed.
            migrationBuilder.DropColumn(
                name: "Period",
                table: "DoseLimits");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "DoseLimits");

            // Count-rate units are lost.
            migrationBuilder.DropColumn(
                name: "CountRateUnit",
                table: "DisplaySettings");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "DisplaySettings");

            // Radioactivity units are lost.
            migrationBuilder.DropColumn(
                name: "RadioactivityUnit",
                table: "DisplaySettings");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "DisplaySettings");

            // This is possible once its index and foreign key are gone.
            migrationBuilder.DropColumn(
                name: "CompanyId",
                table: "DbEntityTags");

            // This is possible once its index and foreign key are gone.
            migrationBuilder.DropColumn(
                name: "DepartmentId",
                table: "DbEntityTags");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "DbEntityTags");

            // This is possible once its index and foreign key are gone.
            migrationBuilder.DropColumn(
                name: "UserId",
                table: "DbEntityTags");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Customers");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Customers");

            // This is possible only because the composite index was dropped above.
            migrationBuilder.DropColumn(
                name: "EntityClrTypeFullName",
                table: "ChangeHistory");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ChangeHistory");

            // This is possible once its index and foreign key are gone.
            migrationBuilder.DropColumn(
                name: "UserId",
                table: "ChangeHistory");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "BatchMoveRecords");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "BatchMoveRecords");

            // DateCreated was added by Up on this table, so it is dropped.
            migrationBuilder.DropColumn(
                name: "DateCreated",
                table: "BatchMoveCriteria");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "BatchMoveCriteria");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "BatchMoveCriteria");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "BatchMoveChecklists");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "BatchMoveChecklists");

            // This undoes the only change to AssetTypes.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "AssetTypes");

            // This is possible once its index and the ReferencePoints foreign key are gone.
            migrationBuilder.DropColumn(
                name: "CenterPointId",
                table: "Assets");

            // This is possible once its self-referencing key and index are gone.
            migrationBuilder.DropColumn(
                name: "ClosedRadEyeId",
                table: "Assets");

            // This is possible once its self-referencing key and index are gone.
            migrationBuilder.DropColumn(
                name: "OpenRadEyeId",
                table: "Assets");

            // Owner text is lost.
            migrationBuilder.DropColumn(
                name: "Owner",
                table: "Assets");

            // Parent links are lost once their key and index are gone.
            migrationBuilder.DropColumn(
                name: "ParentId",
                table: "Assets");

            // Dosemeter links are lost.
            migrationBuilder.DropColumn(
                name: "Person1DosemeterId",
                table: "Assets");

            // Dosemeter links are lost.
            migrationBuilder.DropColumn(
                name: "Person2DosemeterId",
                table: "Assets");

            // Dosemeter links are lost.
            migrationBuilder.DropColumn(
                name: "Person3DosemeterId",
                table: "Assets");

            // Registration details are lost.
            migrationBuilder.DropColumn(
                name: "RegistrationDetails",
                table: "Assets");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Assets");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Addresses");

            // The stored sync IDs are lost.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Addresses");

            // This undoes the only change to ActivityQualificationType.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ActivityQualificationType");

            // This undoes the only change to ActivityIssueReturnPrompt.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ActivityIssueReturnPrompt");

            // DateModified and its default are removed.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "AccessTokens");

            // This is the last column drop; the renames follow.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "AccessTokens");

            // The renames run after the column drops and restore the old names. Values are kept as
            // they are now, so data written under the new names stays in the renamed column.
            migrationBuilder.RenameColumn(
                name: "YearDoseLimitId",
                table: "Users",
                newName: "DoseLimitId");

            // Warning thresholds become HpNScalar values as stored.
            migrationBuilder.RenameColumn(
                name: "Hp07DoseRateWarningThreshold",
                table: "SensorSettings",
                newName: "HpNScalar");

            // Alarm thresholds become Hp07Scalar values as stored.
            migrationBuilder.RenameColumn(
                name: "Hp07DoseRateAlarmThreshold",
                table: "SensorSettings",
                newName: "Hp07Scalar");

            // Text values go back to being read as Type.
            migrationBuilder.RenameColumn(
                name: "Text",
                table: "IssueReturnPrompts",
                newName: "Type");

            // IsDeleted flags become ToSend values as stored.
            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "IssueReturnPrompts",
                newName: "ToSend");

            // DateDeleted values become TimestampTimeUTCServer values.
            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "IssueReturnPrompts",
                newName: "TimestampTimeUTCServer");

            // Both Timestamp indexes were already dropped above.
            migrationBuilder.RenameColumn(
                name: "Timestamp",
                table: "ChangeHistory",
                newName: "ResponseFinishedAt");

            // IsDeleted flags become WasUploaded values.
            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "ChangeHistory",
                newName: "WasUploaded");

            // EntityId values become PreviousSyncOccurrenceId values.
            migrationBuilder.RenameColumn(
                name: "EntityId",
                table: "ChangeHistory",
                newName: "PreviousSyncOccurrenceId");

            // ChangeHistory's DateModified came from this rename, so it is renamed back rather
            // than dropped.
            migrationBuilder.RenameColumn(
                name: "DateModified",
                table: "ChangeHistory",
                newName: "RequestStartedAt");

            // DateDeleted values become UploadedAt values.
            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "ChangeHistory",
                newName: "UploadedAt");

            // DateCreated goes back to CreatedAt with its values.
            migrationBuilder.RenameColumn(
                name: "DateCreated",
                table: "ChangeHistory",
                newName: "CreatedAt");

            // Changes go back to being read as RequestUrl.
            migrationBuilder.RenameColumn(
                name: "Changes",
                table: "ChangeHistory",
                newName: "RequestUrl");

            // ChangeType goes back to RequestFinishedAt now that the composite index is gone.
            migrationBuilder.RenameColumn(
                name: "ChangeType",
                table: "ChangeHistory",
                newName: "RequestFinishedAt");

            // Widening back to nvarchar(max) cannot fail on length.
            migrationBuilder.AlterColumn<string>(
                name: "ViewSettingType",
                table: "ViewSettings",
                type: "nvarchar(max)",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(34)",
                oldMaxLength: 34);

            // This removes the DEFAULT that Up attached. The column stays NOT NULL with its
            // values.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "ViewSettings",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Because a default is supplied while NOT NULL is restored, NULL genders are set to 0
            // first, then the ALTER runs.
            migrationBuilder.AlterColumn<int>(
                name: "Gender",
                table: "Users",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            // This removes the Tags.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Tags",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the SensorSettings.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "SensorSettings",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the SensorResults.Timestamp default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Timestamp",
                table: "SensorResults",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // NULL is allowed again, but rows that Up filled with 0.0 keep that value.
            migrationBuilder.AlterColumn<double>(
                name: "Hp10Dose",
                table: "SensorResults",
                type: "float",
                nullable: true,
                oldClrType: typeof(double),
                oldType: "float");

            // This removes the SensorReaders.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "SensorReaders",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the ScopedSensorSettings.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "ScopedSensorSettings",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the ScopedModules.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "ScopedModules",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the NotificationTargets.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "NotificationTargets",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the MoveRecords.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "MoveRecords",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Widening back to nvarchar(max) always succeeds.
            migrationBuilder.AlterColumn<string>(
                name: "MovePromptValueType",
                table: "MovePromptValues",
                type: "nvarchar(max)",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(34)",
                oldMaxLength: 34);

            // This removes the MovePromptValues.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "MovePromptValues",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Widening from 21 characters back to nvarchar(max) cannot fail.
            migrationBuilder.AlterColumn<string>(
                name: "MovePromptType",
                table: "MovePrompts",
                type: "nvarchar(max)",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(21)",
                oldMaxLength: 21);

            // This removes the MovePrompts.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "MovePrompts",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Widening back to nvarchar(max) always succeeds.
            migrationBuilder.AlterColumn<string>(
                name: "MoveOperationRuleType",
                table: "MoveOperationRules",
                type: "nvarchar(max)",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(34)",
                oldMaxLength: 34);

            // This removes the MoveOperationRules.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "MoveOperationRules",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // The column is re-added as NOT NULL with a default, so every prompt gets the minimum
            // DateTimeOffset, not its earlier timestamp.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "TimestampTimeUTC",
                table: "IssueReturnPrompts",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the issuereturn_Zones.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "issuereturn_Zones",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // NULL DateIssued values are set to the minimum DateTimeOffset before NOT NULL is
            // restored.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateIssued",
                table: "issuereturn_Records",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldNullable: true);

            // This removes the issuereturn_Records.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "issuereturn_Records",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // NULL AssetIds are filled with the supplied default before NOT NULL is restored.
            migrationBuilder.AlterColumn<Guid>(
                name: "AssetId",
                table: "issuereturn_Records",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"),
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldNullable: true);

            // Every record comes back with IsManual false.
            migrationBuilder.AddColumn<bool>(
                name: "IsManual",
                table: "issuereturn_Records",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This removes the issuereturn_Activities.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "issuereturn_Activities",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the Facilities.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Facilities",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the EventTriggers.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "EventTriggers",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // The column goes back to plain datetimeoffset, which SQL Server reads as precision 7
            // anyway, and the default is dropped.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Timestamp",
                table: "Events",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset(7)",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // NULL IsOpen values become false before the column is made NOT NULL again.
            migrationBuilder.AlterColumn<bool>(
                name: "IsOpen",
                table: "Events",
                type: "bit",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "bit",
                oldNullable: true);

            // NULL descriptions become empty strings before the column is made NOT NULL again.
            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "Events",
                type: "nvarchar(max)",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // This removes the Events.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Events",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Widening back to nvarchar(max) cannot fail on length.
            migrationBuilder.AlterColumn<string>(
                name: "EndpointType",
                table: "Endpoints",
                type: "nvarchar(max)",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(21)",
                oldMaxLength: 21);

            // This removes the Endpoints.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Endpoints",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the DoseLimits.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "DoseLimits",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the DisplaySettings.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "DisplaySettings",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the Customers.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Customers",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the BatchMoveRecords.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "BatchMoveRecords",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Widening back to nvarchar(max) always succeeds.
            migrationBuilder.AlterColumn<string>(
                name: "BatchMoveCriterionType",
                table: "BatchMoveCriteria",
                type: "nvarchar(max)",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(34)",
                oldMaxLength: 34);

            // This removes the BatchMoveChecklists.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "BatchMoveChecklists",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the Addresses.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Addresses",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // The column widens back to nvarchar(max), and nullability stays as it is.
            migrationBuilder.AlterColumn<string>(
                name: "Token",
                table: "AccessTokens",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(450)",
                oldNullable: true);

            // This last step of Down removes the AccessTokens.DateCreated default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "AccessTokens",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));
        }
    }
}
