/*
 * Adds a non-nullable boolean column to the DisplaySettings table when applied, and removes it
 * again when rolled back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20230804120623_AddIsExactMatchSearchingEnabled")]
    public partial class AddIsExactMatchSearchingEnabled : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default fills the new column in every existing row, so the NOT NULL "bit"
            // column can be added to a table that already holds data.
            migrationBuilder.AddColumn<bool>(
                name: "IsExactMatchSearchingEnabled",
                table: "DisplaySettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, so reapplying Up sets every row back
            // to false.
            migrationBuilder.DropColumn(
                name: "IsExactMatchSearchingEnabled",
                table: "DisplaySettings");
        }
    }
}
