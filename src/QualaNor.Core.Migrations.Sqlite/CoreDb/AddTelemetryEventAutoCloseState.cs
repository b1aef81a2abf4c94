/*
 * Adds nullable auto-close state to the Events table as three columns and a composite index, and
 * Down removes them again, dropping the index before the columns. Nothing in either direction
 * touches existing row data.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
[Migration("20260928120000_AddTelemetryEventAutoCloseState")]
public partial class AddTelemetryEventAutoCloseState : Migration
{
  /// <inheritdoc />
  protected override void Up(MigrationBuilder migrationBuilder)
  {
    // Nullable with no default, so existing rows get null and no backfill is needed. The value is
    // kept as a string in a SQLite TEXT column.
    migrationBuilder.AddColumn<string>(
      name: "AutoCloseDueUtc",
      table: "Events",
      type: "TEXT",
      nullable: true);

    migrationBuilder.AddColumn<string>(
      name: "AutoCloseMeasurementTimestamp",
      table: "Events",
      type: "TEXT",
      nullable: true);

    // A Guid on SQLite also maps to TEXT here, so the column's affinity matches the two string
    // columns.
    migrationBuilder.AddColumn<Guid>(
      name: "AutoCloseToken",
      table: "Events",
      type: "TEXT",
      nullable: true);

    // A non-unique index, so duplicate key tuples are allowed. Column order puts SensorId first,
    // so queries that filter by SensorId alone, or together with IsOpen, can also use it.
    migrationBuilder.CreateIndex(
      name: "IX_Events_SensorId_IsOpen_TriggerId",
      table: "Events",
      columns: ["SensorId", "IsOpen", "TriggerId"]);
  }

  /// <inheritdoc />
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
