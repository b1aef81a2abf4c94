/*
 * Entity Framework Core migration for the SQLite core database: applying it drops the
 * TimeThreshold column from SensorSettings, and reverting it adds the column back.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251128145624_AddDmcSensorTypeSettings")]
    public partial class AddDmcSensorTypeSettings : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored threshold values, and Down does not restore
            // them.
            migrationBuilder.DropColumn(
                name: "TimeThreshold",
                table: "SensorSettings");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Re-added as nullable TEXT, so existing rows get null instead of a default TimeSpan.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "TimeThreshold",
                table: "SensorSettings",
                type: "TEXT",
                nullable: true);
        }
    }
}
