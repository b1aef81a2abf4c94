/*
 * Entity Framework Core migration for the SQLite core database that adds a boolean calibration
 * flag to every asset type row.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.Sqlite.CoreDb {
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230531145257_AddIsCalibrationDependant")]
    public partial class AddIsCalibrationDependant : Migration {
        protected override void Up(MigrationBuilder migrationBuilder) {
            // Existing AssetTypes rows get the default false, which lets the column be
            // non-nullable; SQLite has no boolean type, so the flag is stored as INTEGER.
            migrationBuilder.AddColumn<bool>(
                name: "IsCalibrationDependant",
                table: "AssetTypes",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder) {
        }
    }
}
