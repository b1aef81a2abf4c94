/*
 * Adds three nullable auto-close columns to the Events table and a composite index on SensorId,
 * IsOpen and TriggerId, and Down removes the index and then the columns.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20260928120000_AddTelemetryEventAutoCloseState")]
public partial class AddTelemetryEventAutoCloseState : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so existing event rows need no default and simply carry no auto-close state.
        migrationBuilder.AddColumn<DateTimeOffset>(
            name: "AutoCloseDueUtc",
            table: "Events",
            type: "datetimeoffset",
            nullable: true);

        migrationBuilder.AddColumn<DateTimeOffset>(
            name: "AutoCloseMeasurementTimestamp",
            table: "Events",
            type: "datetimeoffset",
            nullable: true);

        migrationBuilder.AddColumn<Guid>(
            name: "AutoCloseToken",
            table: "Events",
            type: "uniqueidentifier",
            nullable: true);

        // Key order matters: lookups filtering on SensorId, optionally narrowed by IsOpen and
        // TriggerId, can seek on this index, while filtering on TriggerId alone cannot.
        migrationBuilder.CreateIndex(
            name: "IX_Events_SensorId_IsOpen_TriggerId",
            table: "Events",
            columns: new[] { "SensorId", "IsOpen", "TriggerId" });
    }

    /// <summary>
    /// Rolling back discards any auto-close values stored in these columns.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropIndex(
            name: "IX_Events_SensorId_IsOpen_TriggerId",
            table: "Events");

        migrationBuilder.DropColumn(
            name: "AutoCloseDueUtc",
            table: "Events");

        migrationBuilder.DropColumn(
            name: "AutoCloseMeasurementTimestamp",
            table: "Events");

        migrationBuilder.DropColumn(
            name: "AutoCloseToken",
            table: "Events");
    }
}
