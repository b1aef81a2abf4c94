/*
 * Adds three required bit columns to Users and one to DisplaySettings with fixed defaults, and
 * removes all four on revert.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddUserIsLegalBools : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing users get false for IsClassified and, in the next step, for IsEpdLegal.
            migrationBuilder.AddColumn<bool>(
                name: "IsClassified",
                table: "Users",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "IsEpdLegal",
                table: "Users",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Unlike the other three columns, this one defaults to true, so every existing user
            // starts with IsTldLegal set.
            migrationBuilder.AddColumn<bool>(
                name: "IsTldLegal",
                table: "Users",
                type: "bit",
                nullable: false,
                defaultValue: true);

            // This column goes on DisplaySettings, not Users, and existing settings rows get
            // false.
            migrationBuilder.AddColumn<bool>(
                name: "IsUserEntryRequiredOnReturn",
                table: "DisplaySettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down discards the stored values. Applying Up again writes the defaults back, not the
            // earlier data.
            migrationBuilder.DropColumn(
                name: "IsClassified",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "IsEpdLegal",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "IsTldLegal",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "IsUserEntryRequiredOnReturn",
                table: "DisplaySettings");
        }
    }
}
