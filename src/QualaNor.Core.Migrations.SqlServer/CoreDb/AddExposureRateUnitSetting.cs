/*
 * Adds a nullable ExposureRateUnit text column to the DisplaySettings table, and Down drops it
 * again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddExposureRateUnitSetting : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows get null and no default value is needed.
            migrationBuilder.AddColumn<string>(
                name: "ExposureRateUnit",
                table: "DisplaySettings",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any units already stored in it.
            migrationBuilder.DropColumn(
                name: "ExposureRateUnit",
                table: "DisplaySettings");
        }
    }
}
