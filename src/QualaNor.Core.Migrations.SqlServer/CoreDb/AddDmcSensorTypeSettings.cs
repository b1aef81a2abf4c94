/*
 * Schema migration for the core database: applying it removes the TimeThreshold column from
 * SensorSettings, and reverting it adds that column back.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006

using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251128145724_AddDmcSensorTypeSettings")]
    public partial class AddDmcSensorTypeSettings : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every value stored in it, and reverting does not
            // restore them.
            migrationBuilder.DropColumn(
                name: "TimeThreshold",
                table: "SensorSettings");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column comes back as a nullable SQL time column, so existing rows get null
            // instead of needing a default.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "TimeThreshold",
                table: "SensorSettings",
                type: "time",
                nullable: true);
        }
    }
}
