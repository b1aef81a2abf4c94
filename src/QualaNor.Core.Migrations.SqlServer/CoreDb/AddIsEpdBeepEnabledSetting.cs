/*
 * An Entity Framework Core migration that adds a required boolean IsEpdBeepEnabled column to the
 * DisplaySettings table and removes it when rolled back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddIsEpdBeepEnabledSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, rows that already exist need a value, and the
            // default gives each of them false.
            migrationBuilder.AddColumn<bool>(
                name: "IsEpdBeepEnabled",
                table: "DisplaySettings",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the column, so any values stored in it are lost.
            migrationBuilder.DropColumn(
                name: "IsEpdBeepEnabled",
                table: "DisplaySettings");
        }
    }
}
