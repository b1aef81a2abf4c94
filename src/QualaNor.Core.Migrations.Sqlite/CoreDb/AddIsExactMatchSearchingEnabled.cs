/*
 * Adds a non-null boolean column to the DisplaySettings table when the migration is applied, and
 * removes it again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230804120738_AddIsExactMatchSearchingEnabled")]
    public partial class AddIsExactMatchSearchingEnabled : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite has no boolean type, so the flag is stored as INTEGER. The false default
            // gives existing rows a value of 0 so that the NOT NULL constraint holds.
            migrationBuilder.AddColumn<bool>(
                name: "IsExactMatchSearchingEnabled",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards the stored flags. Reapplying Up afterwards resets every
            // row to false.
            migrationBuilder.DropColumn(
                name: "IsExactMatchSearchingEnabled",
                table: "DisplaySettings");
        }
    }
}
