/*
 * Adds four columns to the DisplaySettings table when the migration is applied, and removes the
 * same four when it is reverted. Entity Framework Core runs Up on update and Down on rollback, so
 * the two methods must stay in step.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220311134040_AddDisplayControlSettings")]
    public partial class AddDisplayControlSettings : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so rows that already exist need a value; here they all
            // get 0.
            migrationBuilder.AddColumn<int>(
                name: "DisplayBrightnessPercent",
                table: "DisplaySettings",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "DisplayIdleBrightnessPercent",
                table: "DisplaySettings",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Nullable with no default, so rows that already exist hold NULL in this SQL Server
            // time column.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "DisplayIdleTimeout",
                table: "DisplaySettings",
                type: "time",
                nullable: true);

            // Rows that already exist start with false in this bit column.
            migrationBuilder.AddColumn<bool>(
                name: "IsBrightnessControlEnabled",
                table: "DisplaySettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping deletes the stored values, so reapplying after a rollback brings back only
            // the defaults.
            migrationBuilder.DropColumn(
                name: "DisplayBrightnessPercent",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "DisplayIdleBrightnessPercent",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "DisplayIdleTimeout",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "IsBrightnessControlEnabled",
                table: "DisplaySettings");
        }
    }
}
