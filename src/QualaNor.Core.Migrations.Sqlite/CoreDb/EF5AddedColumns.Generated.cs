/*
 * Entity Framework Core migration for CoreDbContext on SQLite that widens two existing tables. Up
 * adds fifteen nullable columns to SensorResults and one required integer column, Type, to
 * issuereturn_Records. Down drops exactly those sixteen columns again, so applying Up then Down
 * leaves both tables with their earlier shape, but any values written into the new columns are
 * lost.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20210705111216_EF5AddedColumns")]
    public partial class EF5AddedColumns : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every SensorResults column added here is nullable, so rows that already exist simply
            // read NULL in the new columns and no default value is needed.
            migrationBuilder.AddColumn<int>(
                name: "BatteryLevel",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // SQLite has no boolean type, so bool columns use INTEGER affinity and EF Core stores
            // true and false as 1 and 0. Because the column is nullable, NULL stays distinct from
            // false.
            migrationBuilder.AddColumn<bool>(
                name: "BatteryLowAlarm",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // String properties map to TEXT with no length limit, since SQLite does not enforce
            // declared lengths.
            migrationBuilder.AddColumn<string>(
                name: "BluetoothVersion",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            // byte maps to INTEGER, and SQLite will accept any integer in this column. The 0 to
            // 255 range comes only from the CLR type used when EF Core reads the value back.
            migrationBuilder.AddColumn<byte>(
                name: "DaylightSaving",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // DeviceTime is a string column rather than a date type, so SQLite applies no date
            // parsing or validation to what is stored.
            migrationBuilder.AddColumn<string>(
                name: "DeviceTime",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "DoseTimeSeconds",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "FirmwareVersion",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "HardwareVersion",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "Hp10DoseAlarm1",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "Hp10DoseAlarm2",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "Hp10DoseRateAlarm1",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "Hp10DoseRateAlarm2",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "OverrangeAlarm",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // sbyte is signed (-128 to 127) but is also stored as plain INTEGER. As with the byte
            // column, the column itself enforces no range.
            migrationBuilder.AddColumn<sbyte>(
                name: "TimeZone",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "UnitFaultAlarm",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // Type is the only added column that is NOT NULL. SQLite rejects adding a NOT NULL
            // column without a non-null default, so defaultValue 0 is required here. It also fills
            // every existing issuereturn_Records row with 0.
            migrationBuilder.AddColumn<int>(
                name: "Type",
                table: "issuereturn_Records",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes the same columns in the same order as Up added them. Any data stored in
            // them is discarded and cannot be recovered by running Up again.
            migrationBuilder.DropColumn(
                name: "BatteryLevel",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "BatteryLowAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "BluetoothVersion",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DaylightSaving",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DeviceTime",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DoseTimeSeconds",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "FirmwareVersion",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HardwareVersion",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Hp10DoseAlarm1",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Hp10DoseAlarm2",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Hp10DoseRateAlarm1",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Hp10DoseRateAlarm2",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "OverrangeAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "TimeZone",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "UnitFaultAlarm",
                table: "SensorResults");

            // Re-applying Up after this drop restores the Type column, but every row receives the
            // default 0 instead of its previous value.
            migrationBuilder.DropColumn(
                name: "Type",
                table: "issuereturn_Records");
        }
    }
}
