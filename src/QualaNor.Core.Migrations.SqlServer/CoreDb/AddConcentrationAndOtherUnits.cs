/*
 * Adds three nullable nvarchar(max) text columns to the DisplaySettings table when this
 * CoreDbContext migration is applied. The columns hold flow rate, radioactivity concentration and
 * volume units.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230907215320_AddConcentrationAndOtherUnits")]
    public partial class AddConcentrationAndOtherUnits : Migration
    {
        /// <summary>
        /// Existing DisplaySettings rows get null in each new column, because all three columns are
        /// nullable and no default value is given, so the columns can be added without rewriting
        /// current data.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
            name: "FlowRateUnit",
            table: "DisplaySettings",
            type: "nvarchar(max)",
            nullable: true);

            migrationBuilder.AddColumn<string>(
            name: "RadioactivityConcentrationUnit",
            table: "DisplaySettings",
            type: "nvarchar(max)",
            nullable: true);

            migrationBuilder.AddColumn<string>(
            name: "VolumeUnit",
            table: "DisplaySettings",
            type: "nvarchar(max)",
            nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
