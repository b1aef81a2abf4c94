/*
 * Adds creation-sync tracking to 39 existing tables: each gets a DateSyncCreated datetimeoffset
 * column and a SyncSourceCreatedId uniqueidentifier column. Every DateSyncCreated is NOT NULL with
 * a default of 0001-01-01 00:00 +00:00, which equals DateTimeOffset.MinValue and fills the rows
 * already present. Every SyncSourceCreatedId is nullable with no default, so existing rows get
 * NULL. The calls come in pairs per table and touch no other table, so their order carries no
 * dependency. The tables created elsewhere in this document declare the same two columns inline
 * with the same definitions.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddSyncCreatedAndModifiiedProperties : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQL Server can add a NOT NULL column to a table that already holds rows only if a
            // default is given; this default writes 0001-01-01 into every existing ViewSettings
            // row.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "ViewSettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // A nullable uniqueidentifier needs no default, so existing ViewSettings rows simply
            // read NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "ViewSettings",
                type: "uniqueidentifier",
                nullable: true);

            // Every pre-existing Users row receives the same date, so DateSyncCreated cannot order
            // those rows among themselves; only values written later can differ.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "Users",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "Users",
                type: "uniqueidentifier",
                nullable: true);

            // The offset passed is zero, so the stored default is midnight, 1 January of year 1 at
            // +00:00, the earliest date a datetimeoffset column accepts.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "Tags",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "Tags",
                type: "uniqueidentifier",
                nullable: true);

            // SensorTypes is also the principal table for ReturnChecks.SensorTypeId in this
            // document; adding columns here leaves that key unchanged.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "SensorTypes",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Like every SyncSourceCreatedId in this migration, this is a plain column with no
            // foreign key or index.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "SensorTypes",
                type: "uniqueidentifier",
                nullable: true);

            // The default is kept as a constraint on the column, so later SensorSettings inserts
            // that omit DateSyncCreated also get 0001-01-01 instead of failing.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "SensorSettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "SensorSettings",
                type: "uniqueidentifier",
                nullable: true);

            // Because year 1 is earlier than any real timestamp, pre-existing Sensors rows compare
            // as older than every row given an actual creation time.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "Sensors",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "Sensors",
                type: "uniqueidentifier",
                nullable: true);

            // SensorResults is the target of Events.ReturnResultId in this document; the new
            // column does not affect that relationship.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "SensorResults",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "SensorResults",
                type: "uniqueidentifier",
                nullable: true);

            // A filter such as DateSyncCreated greater than a real cutoff date excludes every
            // amendment row that existed before this migration.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "SensorResultAmendments",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Existing amendment rows hold NULL here, so code reading the sync source must allow
            // for a missing value.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "SensorResultAmendments",
                type: "uniqueidentifier",
                nullable: true);

            // If SensorReaders were empty, this alter would work even without a default; the
            // default makes it succeed when the table already has rows.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "SensorReaders",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "SensorReaders",
                type: "uniqueidentifier",
                nullable: true);

            // No precision is given, so SQL Server uses datetimeoffset(7); values keep their
            // offset, and comparisons are made on the UTC instant.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "SensorMoveCriteria",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "SensorMoveCriteria",
                type: "uniqueidentifier",
                nullable: true);

            // The DateTime given to the default has Kind Unspecified, which lets the
            // DateTimeOffset constructor take the explicit zero offset without checking it against
            // the local time zone.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "ScopedSensorSettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "ScopedSensorSettings",
                type: "uniqueidentifier",
                nullable: true);

            // ScopedModules receives the identical non-null, defaulted definition.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "ScopedModules",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "ScopedModules",
                type: "uniqueidentifier",
                nullable: true);

            // NotificationTargets also has EventTriggerId made nullable in the return-event
            // migration in this document; the two changes touch different columns.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "NotificationTargets",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Omitting this column on a NotificationTargets insert stores NULL.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "NotificationTargets",
                type: "uniqueidentifier",
                nullable: true);

            // Sorted ascending by DateSyncCreated, existing MoveRecords rows come before all rows
            // given a real date.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "MoveRecords",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "MoveRecords",
                type: "uniqueidentifier",
                nullable: true);

            // A row showing the minimum date may be one that existed before this migration or one
            // inserted later without a value; the column alone cannot tell which.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "MovePromptValues",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "MovePromptValues",
                type: "uniqueidentifier",
                nullable: true);

            // MovePrompts gets the defaulted date here, and in the next call a source ID that
            // existing rows hold as NULL.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "MovePrompts",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "MovePrompts",
                type: "uniqueidentifier",
                nullable: true);

            // Each ALTER TABLE adds the column after the table's existing columns; nothing here
            // reorders columns or touches MoveOperationRules data beyond the fill value.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "MoveOperationRules",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "MoveOperationRules",
                type: "uniqueidentifier",
                nullable: true);

            // The definition on Modules matches the one on ScopedModules exactly.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "Modules",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "Modules",
                type: "uniqueidentifier",
                nullable: true);

            // IssueReturnPrompts follows the same pattern: a non-null defaulted date, then a
            // nullable source ID.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "IssueReturnPrompts",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "IssueReturnPrompts",
                type: "uniqueidentifier",
                nullable: true);

            // The three tables with the lowercase issuereturn_ prefix are named here exactly as
            // written, and each gets the same two columns.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "issuereturn_Zones",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "issuereturn_Zones",
                type: "uniqueidentifier",
                nullable: true);

            // issuereturn_Records rows present now take the year-1 date.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "issuereturn_Records",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "issuereturn_Records",
                type: "uniqueidentifier",
                nullable: true);

            // The last of the issuereturn_ tables; the pair is added just as for the two before
            // it.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "issuereturn_Activities",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "issuereturn_Activities",
                type: "uniqueidentifier",
                nullable: true);

            // Facilities is the principal table for foreign keys from Events and
            // DataGridConfigurations in this document; adding columns leaves those keys unchanged.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "Facilities",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "Facilities",
                type: "uniqueidentifier",
                nullable: true);

            // EventTriggers also gains EventInstructions in the return-event migration; this call
            // only adds the creation date.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "EventTriggers",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "EventTriggers",
                type: "uniqueidentifier",
                nullable: true);

            // EventTriggerCriteria gets the same defaulted non-null date as its parent table
            // above.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "EventTriggerCriteria",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "EventTriggerCriteria",
                type: "uniqueidentifier",
                nullable: true);

            // Events also has keys and columns reworked in the return-event migration; here it
            // only gains the creation-sync pair.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "Events",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "Events",
                type: "uniqueidentifier",
                nullable: true);

            // Endpoints also receives SerialEndpoint_Name in this document; this adds the
            // defaulted creation date beside it.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "Endpoints",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "Endpoints",
                type: "uniqueidentifier",
                nullable: true);

            // Existing DoseLimits rows get the year-1 date, and the nullable source ID added next
            // stays NULL for them.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "DoseLimits",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "DoseLimits",
                type: "uniqueidentifier",
                nullable: true);

            // DisplaySettings takes the same definition; any non-null C# DateTimeOffset mapped to
            // this column will never read back null.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "DisplaySettings",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "DisplaySettings",
                type: "uniqueidentifier",
                nullable: true);

            // DbEntityTags rows are filled with DateTimeOffset.MinValue like every other table in
            // the list.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "DbEntityTags",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "DbEntityTags",
                type: "uniqueidentifier",
                nullable: true);

            // Customers is referenced by keys from Events and DataGridConfigurations in this
            // document; the new columns do not affect them.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "Customers",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "Customers",
                type: "uniqueidentifier",
                nullable: true);

            // ChangeHistory rows already stored all get the same creation-sync date, so that value
            // says nothing about when each entry was made.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "ChangeHistory",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "ChangeHistory",
                type: "uniqueidentifier",
                nullable: true);

            // BatchMoveRecords is the first of the three BatchMove tables, and each receives the
            // identical pair.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "BatchMoveRecords",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "BatchMoveRecords",
                type: "uniqueidentifier",
                nullable: true);

            // BatchMoveCriteria gets the defaulted date; SQL Server names the default constraint
            // itself, because no name is passed.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "BatchMoveCriteria",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "BatchMoveCriteria",
                type: "uniqueidentifier",
                nullable: true);

            // Last of the BatchMove tables; its existing rows take the year-1 date.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "BatchMoveChecklists",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "BatchMoveChecklists",
                type: "uniqueidentifier",
                nullable: true);

            // Addresses gets the same column, with 0001-01-01 as the default for rows that exist
            // now and for future inserts that omit it.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "Addresses",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "Addresses",
                type: "uniqueidentifier",
                nullable: true);

            // ActivityQualificationType receives the pair even though its name is singular, since
            // the list names tables exactly as they are stored.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "ActivityQualificationType",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "ActivityQualificationType",
                type: "uniqueidentifier",
                nullable: true);

            // ActivityIssueReturnPrompt rows already present get the minimum date, and in the next
            // call a NULL source ID.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "ActivityIssueReturnPrompt",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "ActivityIssueReturnPrompt",
                type: "uniqueidentifier",
                nullable: true);

            // AccessTokens is the last table in the list; after this call all 39 tables carry a
            // non-null DateSyncCreated.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncCreated",
                table: "AccessTokens",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Completes the AccessTokens pair. This migration adds only the creation columns, not
            // the DateSyncModified and SyncSourceModifiedId pair seen on the tables created
            // elsewhere in this document.
            migrationBuilder.AddColumn<Guid>(
                name: "SyncSourceCreatedId",
                table: "AccessTokens",
                type: "uniqueidentifier",
                nullable: true);
        }
    }
}
