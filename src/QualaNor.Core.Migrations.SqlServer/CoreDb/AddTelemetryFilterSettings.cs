/*
 * Schema migration for CoreDbContext: Up adds two non-nullable integer settings columns to the
 * DisplaySettings table, and Down drops the same two columns, so applying and then reverting
 * leaves the table's columns as before.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220318120235_AddTelemetryFilterSettings")]
    public partial class AddTelemetryFilterSettings : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable with a default of 0, so rows already in DisplaySettings
            // get 0 and the column can still be added.
            migrationBuilder.AddColumn<int>(
                name: "TelemetryFilterMode",
                table: "DisplaySettings",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "TelemetrySignalStrengthFilter",
                table: "DisplaySettings",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards any values stored in them, and running Up again brings
            // them back only as 0.
            migrationBuilder.DropColumn(
                name: "TelemetryFilterMode",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "TelemetrySignalStrengthFilter",
                table: "DisplaySettings");
        }
    }
}
