/*
 * Adds sensor-related columns to three existing tables (SensorTypes, SensorSettings and
 * SensorResults) and creates a RadResponderResponses table that records whether each response
 * succeeded. Down drops the new table first and then each added column, so it reverses all of Up.
 * Only IsAutoTrimEnabled is non-null. Every other added column is nullable, which lets the ALTERs
 * run on tables that already hold rows without any default value.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddDoseProfileIntervalRadFlash : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-null, so the default of false fills it for every existing sensor
            // type. An insert that omits it also gets false.
            migrationBuilder.AddColumn<bool>(
                name: "IsAutoTrimEnabled",
                table: "SensorTypes",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This is a nullable bigint in seconds, so existing rows get NULL, which is distinct
            // from an interval of 0. A long holds any count of seconds an int would overflow on,
            // for example 3,000,000,000.
            migrationBuilder.AddColumn<long>(
                name: "DoseProfileIntervalSeconds",
                table: "SensorSettings",
                type: "bigint",
                nullable: true);

            // This column is separate from DoseProfileIntervalSeconds above. Each is nullable and
            // set independently, so a row can have either one, both or neither.
            migrationBuilder.AddColumn<long>(
                name: "RadFlashSettings_DoseProfileIntervalSeconds",
                table: "SensorSettings",
                type: "bigint",
                nullable: true);

            // Each alarm flag is a nullable bit, so an existing result reads NULL rather than
            // false. NULL therefore marks a value that was never recorded.
            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_Hp10DoseAlarm1",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_Hp10DoseAlarm2",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            // SQL Server float is the 8-byte type, matching C# double. Existing rows get NULL here
            // as well.
            migrationBuilder.AddColumn<double>(
                name: "RadEyeResult_Hp10DoseAlarmThreshold",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_Hp10DoseRateAlarm1",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_Hp10DoseRateAlarm2",
                table: "SensorResults",
                type: "bit",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "RadEyeResult_Hp10DoseRateAlarmThreshold",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "RadEyeResult_Hp10DoseRateWarningThreshold",
                table: "SensorResults",
                type: "float",
                nullable: true);

            // Successful and IsDeleted are non-null bits with no default, so inserts have to set
            // them. RecordId and ErrorMessage may be NULL. No foreign key is declared, so the
            // database does not check RecordId against any table.
            migrationBuilder.CreateTable(
                name: "RadResponderResponses",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    ErrorMessage = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    RecordId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Successful = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RadResponderResponses", x => x.ID);
                });

            // Supports range queries and ordering by DateSyncModified on the new table.
            migrationBuilder.CreateIndex(
                name: "IX_RadResponderResponses_DateSyncModified",
                table: "RadResponderResponses",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table first discards every stored response before the added columns are
            // removed.
            migrationBuilder.DropTable(
                name: "RadResponderResponses");

            // Each DropColumn removes one column from Up together with its data. Applying Up again
            // brings the columns back as NULL, or as false for IsAutoTrimEnabled, not with the old
            // values.
            migrationBuilder.DropColumn(
                name: "IsAutoTrimEnabled",
                table: "SensorTypes");

            migrationBuilder.DropColumn(
                name: "DoseProfileIntervalSeconds",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "RadFlashSettings_DoseProfileIntervalSeconds",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseAlarm1",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseAlarm2",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseRateAlarm1",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseRateAlarm2",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseRateAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseRateWarningThreshold",
                table: "SensorResults");
        }
    }
}
