/*
 * Adds two required datetimeoffset audit columns, DateCreated and DateModified, to the existing
 * Modules table when the migration is applied.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddTelemetryPerformanceImprovements : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing Modules rows need a value for a non-null column, so each one gets this
            // default, 0001-01-01 00:00 at offset zero, until something writes a real date.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Modules",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // This uses the same default and the same reasoning as DateCreated; the two columns do
            // not depend on each other.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "Modules",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));
        }
    }
}
