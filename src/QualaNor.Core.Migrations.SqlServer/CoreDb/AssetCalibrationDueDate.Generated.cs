/*
 * Reworks the date columns of Assets. Up drops CalibrationDueDate, converts LastCalibratedDate
 * from datetime2 to datetimeoffset, puts a minimum-DateTimeOffset default on DateDisabled and
 * DateCreated, and adds five date columns. Down drops those five columns, converts
 * LastCalibratedDate back, removes the two defaults and re-adds CalibrationDueDate empty. Values
 * dropped in either direction are not recovered.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AssetCalibrationDueDate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The stored due dates are discarded here. Down recreates the column as nullable
            // datetime2 with every row NULL.
            migrationBuilder.DropColumn(
                name: "CalibrationDueDate",
                table: "Assets");

            // SQL Server converts each datetime2 value to datetimeoffset with a +00:00 offset, so
            // a stored 10:30 becomes 10:30 +00:00. NULLs stay NULL.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "LastCalibratedDate",
                table: "Assets",
                type: "datetimeoffset",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldType: "datetime2",
                oldNullable: true);

            // The column stays NOT NULL and its stored values are untouched. Only a DEFAULT of the
            // minimum DateTimeOffset (year 1, zero offset) is attached, and it is used by inserts
            // that omit DateDisabled.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDisabled",
                table: "Assets",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // This is the same default-only change as for DateDisabled, and Down removes it again.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Assets",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // The column is nullable with no default, so every existing asset starts with NULL.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "CalculatedCalibrationDueDate",
                table: "Assets",
                type: "datetimeoffset",
                nullable: true);

            // This is nullable with no default, so it is NULL for every existing asset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateIssued",
                table: "Assets",
                type: "datetimeoffset",
                nullable: true);

            // Adding a NOT NULL column with a default makes SQL Server write the minimum
            // DateTimeOffset into every existing asset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "Assets",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // A default is given, but the column is nullable and no WITH VALUES is requested, so
            // existing rows get NULL. The default only fills inserts that leave ManufactureDate
            // out.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "ManufactureDate",
                table: "Assets",
                type: "datetimeoffset",
                nullable: true,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This is nullable with no default, so it starts NULL for every asset.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "OverrideCalibrationDueDate",
                table: "Assets",
                type: "datetimeoffset",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the five columns that Up added, and their contents are lost.
            migrationBuilder.DropColumn(
                name: "CalculatedCalibrationDueDate",
                table: "Assets");

            // Issue dates recorded since Up are lost here.
            migrationBuilder.DropColumn(
                name: "DateIssued",
                table: "Assets");

            // Before dropping the column, EF Core's SQL Server DropColumn first removes its
            // default constraint, which SQL Server would otherwise refuse to drop the column past.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Assets");

            // ManufactureDate values and their default go with the column.
            migrationBuilder.DropColumn(
                name: "ManufactureDate",
                table: "Assets");

            // Any manual due-date overrides are lost here.
            migrationBuilder.DropColumn(
                name: "OverrideCalibrationDueDate",
                table: "Assets");

            // Converting back to datetime2 keeps the written date and time and discards the
            // offset, so 10:30 +02:00 becomes 10:30.
            migrationBuilder.AlterColumn<DateTime>(
                name: "LastCalibratedDate",
                table: "Assets",
                type: "datetime2",
                nullable: true,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldNullable: true);

            // This removes the default that Up attached. The column stays NOT NULL and keeps its
            // values.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDisabled",
                table: "Assets",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This removes the DateCreated default in the same way.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Assets",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // The column is re-added as nullable datetime2, so every row gets NULL rather than the
            // due dates that Up dropped.
            migrationBuilder.AddColumn<DateTime>(
                name: "CalibrationDueDate",
                table: "Assets",
                type: "datetime2",
                nullable: true);
        }
    }
}
