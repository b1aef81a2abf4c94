/*
 * Brings the timestamp columns of many existing tables under one rule, NOT NULL TEXT with the
 * minimum timestamp text as default, then creates the tables that record sync activity. Tables
 * that already had DateCreated and DateModified get them altered, so their stored values are kept;
 * tables that lacked them get them added, and their existing rows take the default. Every
 * alteration here except DeviceTime and DateIssued ends NOT NULL with that default. The last steps
 * create SyncClients, SyncOccurrences and SyncFailures in that order, since each later table holds
 * a foreign key to the one before, and then index those keys.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddSyncTables
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // oldNullable is left at its default of false, so ViewSettings.DateModified was
            // already NOT NULL. This step only attaches the minimum timestamp default, which
            // applies to inserts that omit the column and leaves stored values as they are.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "ViewSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // SQLite's ALTER TABLE cannot change a column's default, so the EF Core SQLite
            // provider carries out this step by rebuilding ViewSettings: it creates a table with
            // the new definition, copies the rows across, drops the old table and renames the new
            // one.
            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "ViewSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // Users gets the same pair of alterations. After this, an insert that names neither
            // date column stores the minimum timestamp text instead of failing the NOT NULL check.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Users",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // Rebuilding Users copies every row, so the time this step takes grows with the number
            // of users. The stored DateCreated values come through unchanged.
            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Users",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // DateQualified is not an audit column but follows the same rule: it is required, and
            // an insert that leaves it out gets the minimum timestamp text. Code reading it can
            // only tell an omitted date from a real one by comparing against that value.
            migrationBuilder.AlterColumn<string>(
                name: "DateQualified",
                table: "UserQualifications",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // UserQualifications receives three alterations in a row. The default text is
            // identical in all of them, so a check for an unset date compares against one value
            // across tables.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "UserQualifications",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "UserQualifications",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // With a +00:00 offset, text in this fixed format sorts in time order. Tag rows that
            // take the default therefore sort ahead of every real timestamp written the same way.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Tags",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Tags",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // SensorTypes had no DateCreated before, and SQLite only allows ADD COLUMN with NOT
            // NULL when a non-null default is given. Each existing sensor type row is filled with
            // that default, so its creation time reads as the minimum value rather than the time
            // it was made.
            migrationBuilder.AddColumn<string>(
                name: "DateCreated",
                table: "SensorTypes",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // DateModified is added right after with the same default. For a pre-existing sensor
            // type, both dates therefore hold the minimum timestamp text until the row is saved
            // with real values.
            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "SensorTypes",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // SensorSettings already had both dates, so these are alterations, not additions. That
            // difference decides whether existing rows keep their values (alter) or take the
            // default (add).
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "SensorSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // Rows in SensorSettings keep their stored DateCreated across the rebuild. Only rows
            // inserted later without the column take the default.
            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "SensorSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Sensors",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // DateDisabled stays required, so there is no NULL state for it. An insert that omits
            // it gets the minimum timestamp text.
            migrationBuilder.AlterColumn<string>(
                name: "DateDisabled",
                table: "Sensors",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // Sensors gets three alterations in total, DateModified, DateDisabled and DateCreated,
            // and all of them end NOT NULL with the same default text.
            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Sensors",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // The AlterColumn steps on SensorResults rebuild the table and copy all its rows. The
            // two AddColumn steps further down use a plain ALTER TABLE ADD COLUMN instead.
            migrationBuilder.AlterColumn<string>(
                name: "Timestamp",
                table: "SensorResults",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // DeviceTime has oldNullable and nullable both true, so it stays optional. The new
            // default applies only when an insert omits the column; an insert that writes NULL
            // explicitly still stores NULL.
            migrationBuilder.AlterColumn<string>(
                name: "DeviceTime",
                table: "SensorResults",
                type: "TEXT",
                nullable: true,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            // SensorResults gains DateCreated, and each result row already present is given the
            // minimum timestamp text. A result's creation date is only meaningful for rows written
            // after this migration.
            migrationBuilder.AddColumn<string>(
                name: "DateCreated",
                table: "SensorResults",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "SensorResults",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Without a defaultValue, SQLite would reject adding a NOT NULL column to
            // SensorResultAmendments. That is why each AddColumn in this method carries one, and
            // every existing amendment row is filled with it.
            migrationBuilder.AddColumn<string>(
                name: "DateCreated",
                table: "SensorResultAmendments",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "SensorResultAmendments",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // An alteration changes only the column definition. The copy step carries every stored
            // date across unchanged, so no existing reader row loses its times.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "SensorReaders",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "SensorReaders",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // SensorMoveCriteria had no audit dates, so all existing criteria receive the same
            // default pair. Sorting them by DateCreated therefore gives no meaningful order among
            // rows that existed before this migration.
            migrationBuilder.AddColumn<string>(
                name: "DateCreated",
                table: "SensorMoveCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "SensorMoveCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // The alteration restates type TEXT with oldType TEXT, so the storage type is
            // unchanged. Only the nullability and the default are rewritten in the rebuilt
            // definition.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "ScopedSensorSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "ScopedSensorSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // ScopedModules is altered here, while Modules, a separate table, has its date columns
            // added further down rather than altered.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "ScopedModules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "ScopedModules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // QualificationTypes and UserQualifications share the same default. If either side was
            // left unset, comparing a qualification's dates with its type's dates sees the same
            // minimum text.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "QualificationTypes",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "QualificationTypes",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // As for the other tables, DateModified is altered before DateCreated. Neither step
            // reads the other column, so the order within a table has no effect on the result.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "NotificationTargets",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "NotificationTargets",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // MoveRecords, MovePromptValues, MovePrompts and MoveOperationRules already held both
            // dates. Each is altered rather than added, so existing move data keeps its real
            // timestamps.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "MoveRecords",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "MoveRecords",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "MovePromptValues",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "MovePromptValues",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "MovePrompts",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "MovePrompts",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "MoveOperationRules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "MoveOperationRules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // Modules lacked audit dates, so these are additions. Each module row present when the
            // migration runs ends up with DateCreated and DateModified both equal to the minimum
            // timestamp text.
            migrationBuilder.AddColumn<string>(
                name: "DateCreated",
                table: "Modules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "Modules",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // IssueReturnPrompts is written in Pascal case, while the tables just after it use the
            // issuereturn_ prefix. Each name is matched exactly as written, and an alteration
            // aimed at a table that does not exist makes the migration fail.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "IssueReturnPrompts",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "IssueReturnPrompts",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "issuereturn_Zones",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "issuereturn_Zones",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "issuereturn_Records",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // DateIssued has nullable true with oldNullable left false, so this is the one step
            // here that lifts a NOT NULL rule. No default is given, so an insert that omits it
            // stores NULL, and existing issue dates are copied unchanged.
            migrationBuilder.AlterColumn<string>(
                name: "DateIssued",
                table: "issuereturn_Records",
                type: "TEXT",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "issuereturn_Records",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // issuereturn_Activities gets the standard DateModified and DateCreated pair, and its
            // existing rows keep their dates through the copy.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "issuereturn_Activities",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "issuereturn_Activities",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // Facilities and Customers are the targets of foreign keys held by other tables. The
            // rebuild copies each row with its ID unchanged, so rows that refer to them by ID
            // still match afterwards.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Facilities",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Facilities",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // EventTriggers already has both dates, while EventTriggerCriteria below lacks them
            // and has them added.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "EventTriggers",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "EventTriggers",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // EventTriggerCriteria gains both dates as additions, like SensorMoveCriteria and
            // BatchMoveCriteria in this method, and all of its existing rows take the default.
            migrationBuilder.AddColumn<string>(
                name: "DateCreated",
                table: "EventTriggerCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "EventTriggerCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Events has its Timestamp brought under the same rule alongside DateModified and
            // DateCreated. Each of these alterations rebuilds Events and copies every event row.
            migrationBuilder.AlterColumn<string>(
                name: "Timestamp",
                table: "Events",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Events",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Events",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // Endpoints, DoseLimits, DisplaySettings, DbEntityTags and CustomResources each get
            // the same two-column alteration, one table after another.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Endpoints",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Endpoints",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // UPDATE statements are not affected: the default only fills omitted columns on
            // INSERT. A DoseLimits update that does not set DateModified therefore leaves the old
            // value in place.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "DoseLimits",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "DoseLimits",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // These steps change only the DisplaySettings date columns; its other columns keep
            // their definitions in the rebuilt table.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "DbEntityTags",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "DbEntityTags",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "CustomResources",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "CustomResources",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // Like Facilities, Customers has its dates altered, not added, so customer rows keep
            // their recorded creation and modification times.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Customers",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Customers",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // IssuePeriod is stored as TEXT with the same timestamp default, so a batch move
            // record that omits it reads the minimum timestamp text rather than NULL.
            migrationBuilder.AlterColumn<string>(
                name: "IssuePeriod",
                table: "BatchMoveRecords",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // With this step, BatchMoveRecords has three required TEXT timestamp columns that
            // share one default.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "BatchMoveRecords",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "BatchMoveRecords",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // BatchMoveCriteria had no audit dates, so both are added. As with the other criteria
            // tables, each of its existing rows is stamped with the minimum timestamp text for
            // both.
            migrationBuilder.AddColumn<string>(
                name: "DateCreated",
                table: "BatchMoveCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "BatchMoveCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // The steps for different tables are independent of one another, so their order
            // between tables has no effect on the result.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "BatchMoveChecklists",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "BatchMoveChecklists",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // As for every AlterColumn here, type and oldType are both TEXT, so Addresses values
            // need no conversion during the copy.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Addresses",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Addresses",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // AccessTokens is the last existing table changed. After this, every table touched
            // above has DateCreated and DateModified as NOT NULL TEXT with the same default.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "AccessTokens",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "AccessTokens",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT");

            // SyncClients declares its key with table.PrimaryKey rather than through annotations.
            // The IP address, platform and user name columns are nullable TEXT, and Enabled is a
            // required 0 or 1 flag.
            migrationBuilder.CreateTable(
                name: "SyncClients",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ClientIpAddress = table.Column<string>(type: "TEXT", nullable: true),
                    ClientPlatform = table.Column<string>(type: "TEXT", nullable: true),
                    ClientUserName = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Enabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // SyncOccurrences.SyncClientId refers to this key, so this table has to exist
                    // before the next one is created.
                    table.PrimaryKey("PK_SyncClients", x => x.ID);
                });

            // SyncClientId, TargetId, TargetType, TargetVersion and Record are required integers.
            // JsonSchemaHash is a BLOB while PayloadHash is TEXT, Waiting is a required flag, and
            // Timestamp is required with the minimum timestamp default.
            migrationBuilder.CreateTable(
                name: "SyncOccurrences",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    JsonSchemaHash = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Module = table.Column<string>(type: "TEXT", nullable: true),
                    PayloadHash = table.Column<string>(type: "TEXT", nullable: true),
                    Record = table.Column<int>(type: "INTEGER", nullable: false),
                    SyncClientId = table.Column<int>(type: "INTEGER", nullable: false),
                    TargetId = table.Column<int>(type: "INTEGER", nullable: false),
                    TargetType = table.Column<int>(type: "INTEGER", nullable: false),
                    TargetVersion = table.Column<int>(type: "INTEGER", nullable: false),
                    Timestamp = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    UpdateType = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Waiting = table.Column<bool>(type: "INTEGER", nullable: false),
                    Zones = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // SyncFailures.SyncOccurrenceId refers to this ID, so SyncFailures has to be
                    // created after this table.
                    table.PrimaryKey("PK_SyncOccurrences", x => x.ID);
                    // With Restrict, a SyncClients row cannot be deleted while any occurrence
                    // still refers to it, so its occurrences have to be removed first.
                    table.ForeignKey(
                        name: "FK_SyncOccurrences_SyncClients_SyncClientId",
                        column: x => x.SyncClientId,
                        principalTable: "SyncClients",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Error, Message, StackTrace and Type are nullable TEXT, and Retry is a required flag.
            // SyncOccurrenceId is required, so each failure belongs to exactly one occurrence.
            migrationBuilder.CreateTable(
                name: "SyncFailures",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Error = table.Column<string>(type: "TEXT", nullable: true),
                    SyncOccurrenceId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Message = table.Column<string>(type: "TEXT", nullable: true),
                    StackTrace = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Retry = table.Column<bool>(type: "INTEGER", nullable: false),
                    Type = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SyncFailures", x => x.ID);
                    // Restrict blocks deleting an occurrence that still has failures. Clearing
                    // sync history therefore means deleting SyncFailures rows before their
                    // SyncOccurrences, and occurrences before their SyncClients.
                    table.ForeignKey(
                        name: "FK_SyncFailures_SyncOccurrences_SyncOccurrenceId",
                        column: x => x.SyncOccurrenceId,
                        principalTable: "SyncOccurrences",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SQLite creates no index for a foreign key column. This one lets the check that runs
            // when an occurrence is deleted, and lookups of an occurrence's failures, avoid a full
            // scan of SyncFailures.
            migrationBuilder.CreateIndex(
                name: "IX_SyncFailures_SyncOccurrenceId",
                table: "SyncFailures",
                column: "SyncOccurrenceId");

            // This index does the same for occurrences by client. Both indexes run last because
            // each needs its table to exist first.
            migrationBuilder.CreateIndex(
                name: "IX_SyncOccurrences_SyncClientId",
                table: "SyncOccurrences",
                column: "SyncClientId");
        }
    }
}
