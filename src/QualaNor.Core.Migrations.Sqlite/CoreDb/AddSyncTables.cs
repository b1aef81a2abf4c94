/*
 * Reverses the AddSyncTables migration for the SQLite core database, working only through EF
 * Core's MigrationBuilder. Down removes three sync tables, drops the DateCreated and DateModified
 * columns from seven tables, and then alters a long run of date columns across the schema. For all
 * but one of those columns, the alteration removes the fixed default string that the column now
 * carries and leaves its type and nullability as they are. The one exception is DateIssued on
 * issuereturn_Records, which is made NOT NULL and given a default instead. The steps are
 * independent statements with no shared state, so their only ordering concerns are the table drops
 * at the start.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220630100855_AddSyncTables")]
    public partial class AddSyncTables : Migration
    {
        /// <summary>
        /// EF Core calls Down when the database is migrated back to a migration earlier than this
        /// one, then removes this migration's row from its history table; every step below
        /// therefore starts from the schema as this migration leaves it and must restore the schema
        /// that came before it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table removes all of its rows, so any sync records stored since the
            // migration was applied are lost on rollback and cannot be recovered by migrating
            // forward again.
            migrationBuilder.DropTable(
                name: "SyncFailures");

            // SyncOccurrences is dropped after SyncFailures and before SyncClients; keep that
            // sequence if either earlier table holds a reference to a later one, since a dropped
            // target would leave the reference pointing at nothing.
            migrationBuilder.DropTable(
                name: "SyncOccurrences");

            // SyncClients goes last of the three, and none of the column changes that follow touch
            // any sync table, so the table drops and the column work do not depend on each other.
            migrationBuilder.DropTable(
                name: "SyncClients");

            // Removed DateCreated and DateModified columns
            migrationBuilder.DropColumn("DateCreated", "SensorTypes");
            // Each DropColumn discards the stored timestamps for every row in that table; the rows
            // themselves survive, but the values are gone, and migrating forward again would
            // recreate the columns without them.
            migrationBuilder.DropColumn("DateModified", "SensorTypes");
            // SensorResults loses its DateCreated and DateModified columns here, and its Timestamp
            // and DeviceTime columns are altered further down, so this table is changed by four
            // separate statements in one rollback.
            migrationBuilder.DropColumn("DateCreated", "SensorResults");
            migrationBuilder.DropColumn("DateModified", "SensorResults");
            migrationBuilder.DropColumn("DateCreated", "SensorResultAmendments");
            migrationBuilder.DropColumn("DateModified", "SensorResultAmendments");
            // SensorMoveCriteria, EventTriggerCriteria and BatchMoveCriteria all lose both
            // columns, so code that reads the criteria tables at this schema level must not expect
            // creation or modification times on them.
            migrationBuilder.DropColumn("DateCreated", "SensorMoveCriteria");
            migrationBuilder.DropColumn("DateModified", "SensorMoveCriteria");
            migrationBuilder.DropColumn("DateCreated", "Modules");
            migrationBuilder.DropColumn("DateModified", "Modules");
            migrationBuilder.DropColumn("DateCreated", "EventTriggerCriteria");
            migrationBuilder.DropColumn("DateModified", "EventTriggerCriteria");
            migrationBuilder.DropColumn("DateCreated", "BatchMoveCriteria");
            // This is the last of the fourteen drops, two for each of the seven tables named
            // above; a table added to or removed from this list must keep its DateCreated and
            // DateModified drops paired.
            migrationBuilder.DropColumn("DateModified", "BatchMoveCriteria");

            // In each AlterColumn the old arguments describe the column as it stands now, with the
            // default string shown, and the remaining arguments describe what it returns to: the
            // same TEXT type, still NOT NULL, but with no default. Existing rows keep their stored
            // text; only the behaviour of later inserts changes.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "ViewSettings",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // From here on, most tables appear as a DateModified change followed by a DateCreated
            // change, both with identical arguments apart from the column name, so one table's
            // columns are always altered next to each other.
            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "ViewSettings",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // Worked case: before rollback, an INSERT into Users that leaves out DateModified
            // stores the default string; after rollback the same INSERT has no default to fall
            // back on and fails the NOT NULL constraint, so every insert must then supply both
            // dates.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Users",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Users",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // UserQualifications has a third date column, DateQualified, which receives the same
            // treatment as the usual pair: its default is removed while it stays NOT NULL.
            migrationBuilder.AlterColumn<string>(
                name: "DateQualified",
                table: "UserQualifications",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "UserQualifications",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "UserQualifications",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Tags",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Tags",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // SensorSettings and ScopedSensorSettings further down are altered separately, each
            // with its own pair of statements; removing the default from one table does not affect
            // the other.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "SensorSettings",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "SensorSettings",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Sensors",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // DateDisabled on Sensors stays NOT NULL after the rollback, so once the default is
            // gone, every sensor row inserted afterwards needs an explicit value for it, even for
            // a sensor that is not disabled.
            migrationBuilder.AlterColumn<string>(
                name: "DateDisabled",
                table: "Sensors",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Sensors",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // Timestamp on SensorResults follows the same pattern as the audit columns; once its
            // default is removed, an inserted result must carry its own timestamp.
            migrationBuilder.AlterColumn<string>(
                name: "Timestamp",
                table: "SensorResults",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // DeviceTime is the only column here that is nullable both before and after; only its
            // default is removed, so an insert that omits it afterwards stores NULL instead of the
            // default string.
            migrationBuilder.AlterColumn<string>(
                name: "DeviceTime",
                table: "SensorResults",
                type: "TEXT",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true,
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "SensorReaders",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "SensorReaders",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "ScopedSensorSettings",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "ScopedSensorSettings",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // ScopedModules keeps both date columns and only loses their defaults, while Modules
            // had both columns dropped outright earlier in this method.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "ScopedModules",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "ScopedModules",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "QualificationTypes",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "QualificationTypes",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "NotificationTargets",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "NotificationTargets",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "MoveRecords",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "MoveRecords",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "MovePromptValues",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "MovePromptValues",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "MovePrompts",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "MovePrompts",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "MoveOperationRules",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "MoveOperationRules",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "IssueReturnPrompts",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "IssueReturnPrompts",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // The issuereturn_ tables use a prefixed naming scheme, but their columns are handled
            // exactly like the unprefixed tables: the default is removed and NOT NULL is kept.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "issuereturn_Zones",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "issuereturn_Zones",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "issuereturn_Records",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // This step goes the other way from the rest: DateIssued is nullable with no default
            // now and becomes NOT NULL with the default given here, which is the value any later
            // insert that omits DateIssued will receive.
            migrationBuilder.AlterColumn<string>(
                name: "DateIssued",
                table: "issuereturn_Records",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "issuereturn_Records",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "issuereturn_Activities",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "issuereturn_Activities",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Facilities",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Facilities",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "EventTriggers",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "EventTriggers",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // Events has three altered columns, Timestamp plus the usual pair, and each loses its
            // default on its own statement.
            migrationBuilder.AlterColumn<string>(
                name: "Timestamp",
                table: "Events",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Events",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Events",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Endpoints",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Endpoints",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "DoseLimits",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "DoseLimits",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "DbEntityTags",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "DbEntityTags",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "CustomResources",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "CustomResources",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Customers",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Customers",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // IssuePeriod on BatchMoveRecords is handled like a date column: it shares the same
            // old default string, stays NOT NULL, and loses that default.
            migrationBuilder.AlterColumn<string>(
                name: "IssuePeriod",
                table: "BatchMoveRecords",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "BatchMoveRecords",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "BatchMoveRecords",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // BatchMoveChecklists is altered here, while the related BatchMoveCriteria table had
            // its two columns dropped earlier; the two tables are treated differently in this
            // rollback.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "BatchMoveChecklists",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "BatchMoveChecklists",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "Addresses",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "Addresses",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // AccessTokens is the last table altered. Checked statement by statement, every
            // altered column except DateIssued ends with no default, and every one that was NOT
            // NULL remains so.
            migrationBuilder.AlterColumn<string>(
                name: "DateModified",
                table: "AccessTokens",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // This final statement mirrors the others: DateCreated on AccessTokens keeps its TEXT
            // type and NOT NULL constraint, so from here on new tokens must supply it explicitly.
            migrationBuilder.AlterColumn<string>(
                name: "DateCreated",
                table: "AccessTokens",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");
        }
    }
}
