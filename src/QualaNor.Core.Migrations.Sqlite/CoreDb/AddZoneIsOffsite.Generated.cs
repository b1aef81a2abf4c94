/*
 * Adds a non-nullable boolean IsOffsite column to issuereturn_Zones in Up, and Down drops it
 * again, so a rollback loses any values written to it.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddZoneIsOffsite : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite will not add a NOT NULL column without a non-null default, so defaultValue
            // false is what gives every existing zone row a value; the boolean is stored as
            // INTEGER 0 or 1.
            migrationBuilder.AddColumn<bool>(
                name: "IsOffsite",
                table: "issuereturn_Zones",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IsOffsite",
                table: "issuereturn_Zones");
        }
    }
}
