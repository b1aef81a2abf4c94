/*
 * Adds a start date and an optional duration, split into a quantity and a unit, to
 * RadioactiveSourceWorkingLifeExtensions; Down drops the same three columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddMultiOptionField : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Quantity and unit are both nullable, so existing rows get NULL for the duration.
            migrationBuilder.AddColumn<double>(
                name: "Duration_Quantity",
                table: "RadioactiveSourceWorkingLifeExtensions",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "Duration_Unit",
                table: "RadioactiveSourceWorkingLifeExtensions",
                type: "INTEGER",
                nullable: true);

            // StartDate is NOT NULL, so existing rows are filled with this default, which is the
            // earliest DateTimeOffset in the text form the other date defaults use. Code that
            // reads those rows sees that minimum rather than a real start date.
            migrationBuilder.AddColumn<string>(
                name: "StartDate",
                table: "RadioactiveSourceWorkingLifeExtensions",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "Duration_Quantity",
                table: "RadioactiveSourceWorkingLifeExtensions");

            migrationBuilder.DropColumn(
                name: "Duration_Unit",
                table: "RadioactiveSourceWorkingLifeExtensions");

            migrationBuilder.DropColumn(
                name: "StartDate",
                table: "RadioactiveSourceWorkingLifeExtensions");
        }
    }
}
