/*
 * Adds a DateModified column to 32 tables of the SQLite schema for CoreDbContext and fills it from
 * each row's DateCreated; Down removes the same columns again. Entity Framework Core runs Up when
 * the database is moved forward past this migration and Down when it is moved back before it,
 * identifying the step by the id in the Migration attribute. Up works in two phases. It first adds
 * every column with an empty-string default, then runs one raw UPDATE per table, so no table is
 * backfilled before its column exists. The column is stored as SQLite TEXT and mapped to a .NET
 * string.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220311093904_AddDbEntityDateModified")]
    public partial class AddDbEntityDateModified : Migration
    {
        /// <summary>
        /// Adds the columns, then backfills them. Both phases name the same 32 tables in the same
        /// order. A table added to the first list but not the second would keep empty strings. A
        /// table added only to the second would fail its UPDATE because the column does not exist
        /// yet.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, and SQLite accepts ALTER TABLE ADD COLUMN with NOT NULL only
            // when a non-null default is given. The empty string is that default, and every
            // existing row receives it. For example, a row already in ViewSettings reads
            // DateModified as "" right after this call and gets a real value only from the UPDATE
            // further down. The default stays in the schema, so a later INSERT that omits the
            // column also stores "".
            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "ViewSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "Users",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "UserQualifications",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "Tags",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "SensorSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "Sensors",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "SensorReaders",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "ScopedSensorSettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "ScopedModules",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "QualificationTypes",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "NotificationTargets",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "MoveRecords",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "MovePromptValues",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "MovePrompts",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "MoveOperationRules",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "IssueReturnPrompts",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            // The three issuereturn_ tables use a lower-case prefix, unlike the other names. Each
            // table argument must match the name already in the schema, and the same spelling is
            // repeated in the UPDATE and in Down.
            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "issuereturn_Zones",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "issuereturn_Records",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "issuereturn_Activities",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "Facilities",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "EventTriggers",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "Events",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "Endpoints",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "DoseLimits",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "DbEntityTags",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "CustomResources",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "Customers",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "BatchMoveRecords",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "BatchMoveChecklists",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "Addresses",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            // Last table of the first phase. A table added here also needs a matching UPDATE below
            // and a DropColumn in Down, or the three lists drift apart.
            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "AccessTokens",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            // Backfill phase: sets DateModified to the same text as DateCreated in every row of
            // each table, so existing records read as unmodified since creation instead of holding
            // the empty default. The statements are raw SQL, so the square-bracket quoting reaches
            // SQLite as written, and SQLite accepts brackets as identifier quotes. Each table must
            // already have a DateCreated column. Because DateModified is NOT NULL, a row whose
            // DateCreated is NULL makes the UPDATE stop with a constraint error.
            migrationBuilder.Sql("UPDATE [ViewSettings] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [Users] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [UserQualifications] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [Tags] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [SensorSettings] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [Sensors] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [SensorReaders] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [ScopedSensorSettings] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [ScopedModules] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [QualificationTypes] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [NotificationTargets] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [MoveRecords] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [MovePromptValues] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [MovePrompts] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [MoveOperationRules] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [IssueReturnPrompts] SET [DateModified] = [DateCreated]");
            // An UPDATE without a WHERE clause touches every row. On an empty table it affects
            // zero rows, which is not an error, so fresh databases pass through this phase
            // unchanged.
            migrationBuilder.Sql("UPDATE [issuereturn_Zones] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [issuereturn_Records] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [issuereturn_Activities] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [Facilities] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [EventTriggers] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [Events] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [Endpoints] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [DoseLimits] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [DisplaySettings] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [DbEntityTags] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [CustomResources] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [Customers] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [BatchMoveRecords] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [BatchMoveChecklists] SET [DateModified] = [DateCreated]");
            migrationBuilder.Sql("UPDATE [Addresses] SET [DateModified] = [DateCreated]");
            // Runs last. Once Up completes, every row that existed before the migration, in all 32
            // tables, carries a DateModified equal to its DateCreated.
            migrationBuilder.Sql("UPDATE [AccessTokens] SET [DateModified] = [DateCreated]");
        }

        /// <summary>
        /// Reverses Up by dropping the DateModified column from the same 32 tables. The values are
        /// discarded, not copied anywhere. Applying Up again restores only copies of DateCreated,
        /// so any modification times written in between are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down needs no counterpart to the UPDATE statements, because removing the column
            // removes the copied values with it. No dropped column is referenced by another, so
            // the drops are independent of each other's order.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "ViewSettings");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "UserQualifications");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Tags");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Sensors");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "SensorReaders");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "ScopedSensorSettings");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "ScopedModules");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "QualificationTypes");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "NotificationTargets");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "MoveRecords");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "MovePromptValues");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "MovePrompts");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "MoveOperationRules");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "IssueReturnPrompts");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "issuereturn_Zones");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "issuereturn_Records");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "issuereturn_Activities");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Facilities");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "EventTriggers");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Endpoints");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "DoseLimits");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "DbEntityTags");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "CustomResources");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Customers");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "BatchMoveRecords");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "BatchMoveChecklists");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Addresses");

            // Last drop. After it, these tables have the same columns they had before this
            // migration.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "AccessTokens");
        }
    }
}
