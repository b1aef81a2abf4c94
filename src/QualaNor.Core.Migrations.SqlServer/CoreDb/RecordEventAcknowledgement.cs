/*
 * Adds two nullable columns to the Events table, a user id and a timestamp, and Down drops both
 * again, so rolling back loses whatever they held.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20260929190000_RecordEventAcknowledgement")]
public partial class RecordEventAcknowledgement : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so existing event rows get NULL here and need no default value.
        migrationBuilder.AddColumn<Guid>(
            name: "AcknowledgedByUserId",
            table: "Events",
            type: "uniqueidentifier",
            nullable: true);

        // The datetimeoffset type stores the UTC offset along with the time.
        migrationBuilder.AddColumn<DateTimeOffset>(
            name: "DateAcknowledged",
            table: "Events",
            type: "datetimeoffset",
            nullable: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Any stored values in this column are discarded on rollback.
        migrationBuilder.DropColumn(
            name: "AcknowledgedByUserId",
            table: "Events");

        migrationBuilder.DropColumn(
            name: "DateAcknowledged",
            table: "Events");
    }
}
