/*
 * Adds two required int columns, NrrwStatus and Title, to Users and drops them on revert.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddUserTitleAndNrrwStatus : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing users get 0 for both columns, so any code that reads these values must
            // accept 0.
            migrationBuilder.AddColumn<int>(
                name: "NrrwStatus",
                table: "Users",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "Title",
                table: "Users",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes both columns and their values. Reapplying Up resets every user to 0.
            migrationBuilder.DropColumn(
                name: "NrrwStatus",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "Title",
                table: "Users");
        }
    }
}
