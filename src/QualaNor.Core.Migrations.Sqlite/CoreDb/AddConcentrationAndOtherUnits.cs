/*
 * Entity Framework Core migration for the SQLite CoreDbContext schema, adding three nullable text
 * columns to DisplaySettings for flow rate, radioactivity concentration and volume units. The
 * identifier in the Migration attribute orders it among the context's other migrations when they
 * are applied.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230907215223_AddConcentrationAndOtherUnits")]
    public partial class AddConcentrationAndOtherUnits: Migration
    {
        /// <summary>
        /// Each column is nullable with no default, so existing DisplaySettings rows receive null
        /// in all three.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "FlowRateUnit",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RadioactivityConcentrationUnit",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "VolumeUnit",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            
        }
    }
}
