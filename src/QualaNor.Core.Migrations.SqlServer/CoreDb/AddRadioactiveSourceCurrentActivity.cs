/*
 * Entity Framework Core migration that swaps the nuclides' time-typed half-life for a
 * floating-point count of years and renames the asset activity and activity-date columns to
 * initial-value names. Down undoes each step in the reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120012_AddRadioactiveSourceCurrentActivity")]
    public partial class AddRadioactiveSourceCurrentActivity : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old column is dropped before the new one is added, so existing half-life values
            // are discarded rather than converted into years.
            migrationBuilder.DropColumn(
                name: "HalfLife",
                table: "Nuclides");

            migrationBuilder.RenameColumn(
                name: "ActivityDate",
                table: "Assets",
                newName: "InitialActivityDate");

            migrationBuilder.RenameColumn(
                name: "Activity",
                table: "Assets",
                newName: "InitialActivity");

            // Because the column is non-nullable with a default of 0.0, every existing nuclide row
            // gets a half-life of zero years until it is updated.
            migrationBuilder.AddColumn<double>(
                name: "HalfLifeYears",
                table: "Nuclides",
                type: "float",
                nullable: false,
                defaultValue: 0.0);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "HalfLifeYears",
                table: "Nuclides");

            migrationBuilder.RenameColumn(
                name: "InitialActivityDate",
                table: "Assets",
                newName: "ActivityDate");

            migrationBuilder.RenameColumn(
                name: "InitialActivity",
                table: "Assets",
                newName: "Activity");

            // The restored column defaults to a zero TimeSpan. The year values are not converted
            // back, because HalfLifeYears has already been dropped above.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "HalfLife",
                table: "Nuclides",
                type: "time",
                nullable: false,
                defaultValue: new TimeSpan(0, 0, 0, 0, 0));
        }
    }
}
