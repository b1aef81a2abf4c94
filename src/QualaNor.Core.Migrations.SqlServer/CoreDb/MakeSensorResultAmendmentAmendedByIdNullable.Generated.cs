/*
 * Changes the SQL Server schema in two mirrored directions. Up adds twelve nullable columns to
 * SensorResults and lets SensorResultAmendments.AmendedById hold null. It then creates the
 * RadResponderResults and SensorResultCheckCriteria tables and indexes them. Down drops those two
 * tables, removes the same twelve columns and makes AmendedById non-nullable again. Entity
 * Framework Core runs Up when the database moves past this migration and Down when it is rolled
 * back, so each step in Down undoes one in Up. The new tables hold foreign keys to
 * RadResponderResponses and ReturnChecks, so those tables must already exist when Up runs.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class MakeSensorResultAmendmentAmendedByIdNullable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every column added to SensorResults here is nullable, so rows already in the table
            // simply read null and no default value is needed. The DmcResult_, EpdResult_ and
            // RadEyeResult_ prefixes group the columns by result kind within one shared table.
            migrationBuilder.AddColumn<double>(
                name: "DmcResult_Hp10DoseAlarmThreshold",
                table: "SensorResults",
                type: "float",
                nullable: true);

            // SQL Server float is an 8-byte floating value, which matches the C# double named in
            // AddColumn<double>.
            migrationBuilder.AddColumn<double>(
                name: "DmcResult_Hp10DoseRateAlarmThreshold",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "DmcResult_Hp10DoseRateWarningThreshold",
                table: "SensorResults",
                type: "float",
                nullable: true);

            // nvarchar(max) puts no length limit on these text columns, so no value is cut or
            // refused for length. SQL Server cannot use such a column as an index key column.
            migrationBuilder.AddColumn<string>(
                name: "DmcResult_TaskId",
                table: "SensorResults",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DmcResult_WearerId",
                table: "SensorResults",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DmcResult_WearerName",
                table: "SensorResults",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "EpdResult_WearerId",
                table: "SensorResults",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "EpdResult_WearerName",
                table: "SensorResults",
                type: "nvarchar(max)",
                nullable: true);

            // bit maps to bool. Because the column is nullable, each alarm has three states: true,
            // false, or null for rows that leave it unset, including every row that existed before
            // this column was added.
            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_BatteryLowAlarm",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RadEyeResult_FirmwareVersion",
                table: "SensorResults",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_OverrangeAlarm",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_UnitFaultAlarm",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            // Only nullability changes here, and the type stays uniqueidentifier. oldClrType and
            // oldType tell the SQL generator what the column was, so it can emit an ALTER COLUMN
            // instead of rebuilding the column. Once Up has run, an amendment row can be saved
            // without an AmendedById.
            migrationBuilder.AlterColumn<Guid>(
                name: "AmendedById",
                table: "SensorResultAmendments",
                type: "uniqueidentifier",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier");

            // Each RadResponderResults row belongs to one RadResponderResponses row through the
            // required ResponseId, while RecordId, ElapsedMilliseconds and ErrorMessage are
            // optional. The non-null date columns default to DateTimeOffset.MinValue (year 1, zero
            // offset), so an insert that omits DateCreated stores that minimum instead of failing.
            migrationBuilder.CreateTable(
                name: "RadResponderResults",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    ElapsedMilliseconds = table.Column<int>(type: "int", nullable: true),
                    ErrorMessage = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    NewId = table.Column<int>(type: "int", nullable: false),
                    RecordId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ResponseId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Successful = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // ID has no database default, so every insert must supply its own Guid.
                    table.PrimaryKey("PK_RadResponderResults", x => x.ID);
                    // Restrict makes the database refuse to delete a RadResponderResponses row
                    // while any result still references it. For example, a response with two
                    // results cannot be deleted until both results are removed or pointed
                    // elsewhere.
                    table.ForeignKey(
                        name: "FK_RadResponderResults_RadResponderResponses_ResponseId",
                        column: x => x.ResponseId,
                        principalTable: "RadResponderResponses",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each row stores one criterion. PropertyName, ComparisonType, ThresholdValue and
            // AlarmValue are all nullable, so a row can leave unused fields empty.
            // SensorResultCheckCriterionType is required and capped at 55 characters, and SQL
            // Server refuses a longer value. Unlike RadResponderResults, this table has no
            // IsDeleted or DateDeleted column.
            migrationBuilder.CreateTable(
                name: "SensorResultCheckCriteria",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AlarmValue = table.Column<bool>(type: "bit", nullable: true),
                    ComparisonType = table.Column<int>(type: "int", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    PropertyName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SensorResultCheckCriterionType = table.Column<string>(type: "nvarchar(55)", maxLength: 55, nullable: false),
                    SensorResultCheckId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ThresholdValue = table.Column<double>(type: "float", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SensorResultCheckCriteria", x => x.ID);
                    // SensorResultCheckId refers to ReturnChecks.ID, and Restrict blocks deleting
                    // a ReturnChecks row that still has criteria.
                    table.ForeignKey(
                        name: "FK_SensorResultCheckCriteria_ReturnChecks_SensorResultCheckId",
                        column: x => x.SensorResultCheckId,
                        principalTable: "ReturnChecks",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each table created in Up gets an index on DateSyncModified, so queries that filter
            // or sort on that column can seek instead of scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_RadResponderResults_DateSyncModified",
                table: "RadResponderResults",
                column: "DateSyncModified");

            // SQL Server does not index foreign key columns on its own. This index lets joins from
            // a response to its results, and the Restrict check when a response is deleted, find
            // matching rows with a seek.
            migrationBuilder.CreateIndex(
                name: "IX_RadResponderResults_ResponseId",
                table: "RadResponderResults",
                column: "ResponseId");

            migrationBuilder.CreateIndex(
                name: "IX_SensorResultCheckCriteria_DateSyncModified",
                table: "SensorResultCheckCriteria",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SensorResultCheckCriteria_SensorResultCheckId",
                table: "SensorResultCheckCriteria",
                column: "SensorResultCheckId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The tables are dropped first, and their indexes and foreign keys go with them.
            // Neither table references the other, so the order of these two drops does not matter.
            migrationBuilder.DropTable(
                name: "RadResponderResults");

            migrationBuilder.DropTable(
                name: "SensorResultCheckCriteria");

            // Each DropColumn discards the data in that column, so after a rollback and a fresh Up
            // every existing row reads null in these columns.
            migrationBuilder.DropColumn(
                name: "DmcResult_Hp10DoseAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_Hp10DoseRateAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_Hp10DoseRateWarningThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_TaskId",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_WearerId",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_WearerName",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "EpdResult_WearerId",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "EpdResult_WearerName",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_BatteryLowAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_FirmwareVersion",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_OverrangeAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_UnitFaultAlarm",
                table: "SensorResults");

            // This reverses the AlterColumn in Up. oldNullable: true records that the column is
            // nullable at this point, which the generator needs to emit the change back to NOT
            // NULL. The defaultValue attaches a column default, which applies to inserts that omit
            // AmendedById.
            migrationBuilder.AlterColumn<Guid>(
                name: "AmendedById",
                table: "SensorResultAmendments",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"),
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldNullable: true);
        }
    }
}
