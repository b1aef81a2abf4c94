/*
 * Adds a required true/false column to the SQLite DisplaySettings table when migrating up, and
 * removes it again when rolling back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20221019081612_AddIsUserEntryRequiredOnReturn")]
    public partial class AddIsUserEntryRequiredOnReturn : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so the false default fills every existing row; SQLite keeps
            // it as INTEGER 0 or 1.
            migrationBuilder.AddColumn<bool>(
                name: "IsUserEntryRequiredOnReturn",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every flag stored in this column.
            migrationBuilder.DropColumn(
                name: "IsUserEntryRequiredOnReturn",
                table: "DisplaySettings");
        }
    }
}
