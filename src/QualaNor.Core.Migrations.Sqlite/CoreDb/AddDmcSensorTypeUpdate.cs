/*
 * Schema migration for the SQLite core database. Up adds seven nullable columns, three to
 * SensorSettings and four to SensorResults, and Down drops exactly those seven again. Because
 * every new column is nullable, existing rows read NULL and no default value is needed. EF Core
 * runs Up when migrating forward and Down when rolling back past this migration, so the two lists
 * must stay in step.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251120164141_AddDmcSensorTypeUpdate")]
    public partial class AddDmcSensorTypeUpdate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite has no boolean type, so the flag is stored as INTEGER holding 0 or 1.
            migrationBuilder.AddColumn<bool>(
                name: "DmcSettings_IsTelemetryEnabled",
                table: "SensorSettings",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Hp10DoseWarningThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            // SQLite has no interval type, so a TimeSpan is stored as TEXT.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "TimeThreshold",
                table: "SensorSettings",
                type: "TEXT",
                nullable: true);

            // SQLite INTEGER is a signed 64-bit value, so it holds the whole uint range without
            // overflow.
            migrationBuilder.AddColumn<uint>(
                name: "DeviceStatus",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "EpdResult_Hp10PeakRate",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // DateTime is likewise stored as TEXT in SQLite.
            migrationBuilder.AddColumn<DateTime>(
                name: "EpdResult_Hp10PeakTime",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            // A byte fits in INTEGER.
            migrationBuilder.AddColumn<byte>(
                name: "Model",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column also discards every value stored in it. These drops are
            // independent of one another, so their order does not matter.
            migrationBuilder.DropColumn(
                name: "DmcSettings_IsTelemetryEnabled",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "Hp10DoseWarningThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "TimeThreshold",
                table: "SensorSettings");

            // Each name and table here matches one AddColumn in Up. A column added there but
            // missing here would survive a rollback.
            migrationBuilder.DropColumn(
                name: "DeviceStatus",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "EpdResult_Hp10PeakRate",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "EpdResult_Hp10PeakTime",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Model",
                table: "SensorResults");
        }
    }
}
