/*
 * Adds a required integer Level column to MenuItems in Up and removes it in Down.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class ReorganizeDbContext : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL with default 0, so rows already in MenuItems receive a Level
            // of 0.
            migrationBuilder.AddColumn<int>(
                name: "Level",
                table: "MenuItems",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any Level values written since Up ran are lost on rollback.
            migrationBuilder.DropColumn(
                name: "Level",
                table: "MenuItems");
        }
    }
}
