/*
 * Schema migration for SQLite that swaps the nuclide half-life column from a stored duration to a
 * number of years and renames the asset activity columns to their initial-value names. Up applies
 * the change and Down reverses it step by step, with each column type given as its SQLite storage
 * type.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120012_AddRadioactiveSourceCurrentActivity")]
    public partial class AddRadioactiveSourceCurrentActivity : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping before adding means old half-life values are not carried over, so rows
            // existing before Up read 0.0 in HalfLifeYears.
            migrationBuilder.DropColumn(
                name: "HalfLife",
                table: "Nuclides");

            // Renames keep stored values, so existing activity readings and dates become the
            // initial ones.
            migrationBuilder.RenameColumn(
                name: "ActivityDate",
                table: "Assets",
                newName: "InitialActivityDate");

            migrationBuilder.RenameColumn(
                name: "Activity",
                table: "Assets",
                newName: "InitialActivity");

            // A non-null column needs this default to fill rows that already exist.
            migrationBuilder.AddColumn<double>(
                name: "HalfLifeYears",
                table: "Nuclides",
                type: "REAL",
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

            // Restored rows get a zero duration stored as text, not their earlier half-life.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "HalfLife",
                table: "Nuclides",
                type: "TEXT",
                nullable: false,
                defaultValue: new TimeSpan(0, 0, 0, 0, 0));
        }
    }
}
