/*
 * Adds five non-nullable columns to the DeviceStatuses table through an Entity Framework Core
 * migration, and removes them again on rollback. Up creates three float columns, one datetime2
 * column and one bigint column, each with a default so rows already in the table get a value. Down
 * drops the same five columns by name, so the names in both methods must stay in step.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddLegalDoseAccounting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Adding a non-nullable column to a table that already holds rows needs a default, so
            // each existing row starts at 0.0.
            migrationBuilder.AddColumn<double>(
                name: "AccumulatedLegalDoseMicroSieverts",
                table: "DeviceStatuses",
                type: "float",
                nullable: false,
                defaultValue: 0.0);

            migrationBuilder.AddColumn<double>(
                name: "LegalDoseRateMicroSievertsPerHour",
                table: "DeviceStatuses",
                type: "float",
                nullable: false,
                defaultValue: 0.0);

            // Existing rows get this fixed timestamp; the Unspecified kind fits datetime2, which
            // stores no time-zone information.
            migrationBuilder.AddColumn<DateTime>(
                name: "LegalDosimetryCalculatedAt",
                table: "DeviceStatuses",
                type: "datetime2",
                nullable: false,
                defaultValue: new DateTime(2020, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.AddColumn<double>(
                name: "LegalDosimetryProgress",
                table: "DeviceStatuses",
                type: "float",
                nullable: false,
                defaultValue: 0.0);

            // A 64-bit integer column that holds values up to long.MaxValue; existing rows start
            // at 0.
            migrationBuilder.AddColumn<long>(
                name: "LegalDosimetryWindowDurationTicks",
                table: "DeviceStatuses",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards its stored values, so rolling back and reapplying leaves
            // every row at the defaults from Up.
            migrationBuilder.DropColumn(
                name: "AccumulatedLegalDoseMicroSieverts",
                table: "DeviceStatuses");

            migrationBuilder.DropColumn(
                name: "LegalDoseRateMicroSievertsPerHour",
                table: "DeviceStatuses");

            migrationBuilder.DropColumn(
                name: "LegalDosimetryCalculatedAt",
                table: "DeviceStatuses");

            migrationBuilder.DropColumn(
                name: "LegalDosimetryProgress",
                table: "DeviceStatuses");

            migrationBuilder.DropColumn(
                name: "LegalDosimetryWindowDurationTicks",
                table: "DeviceStatuses");
        }
    }
}
