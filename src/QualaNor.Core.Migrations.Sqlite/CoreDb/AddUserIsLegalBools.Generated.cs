/*
 * Removes IsUserOrientated from TelemetrySessions and AssetTelemetrySessionRelationships, renames
 * IsArchived to IsDeleted on two user-medical tables, and adds three non-null boolean columns to
 * Users and PassiveDosimetryRecords. Down undoes each step. The dropped flag columns come back
 * filled with false, so values that existed before Up are not recovered.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddUserIsLegalBools : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, and nothing in this migration copies
            // them elsewhere first.
            migrationBuilder.DropColumn(
                name: "IsUserOrientated",
                table: "TelemetrySessions");

            migrationBuilder.DropColumn(
                name: "IsUserOrientated",
                table: "AssetTelemetrySessionRelationships");

            // A rename keeps each row's value, unlike a drop followed by a re-add.
            migrationBuilder.RenameColumn(
                name: "IsArchived",
                table: "UserMedicals",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "IsArchived",
                table: "UserMedicalFitnessCategoryRelationships",
                newName: "IsDeleted");

            // Booleans are stored as INTEGER in SQLite, 0 or 1. Existing users get 0 here.
            migrationBuilder.AddColumn<bool>(
                name: "IsEpdLegal",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // The default differs from IsEpdLegal: every existing user row starts with IsTldLegal
            // set to 1.
            migrationBuilder.AddColumn<bool>(
                name: "IsTldLegal",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: true);

            // Existing dosimetry records start with IsLegal at 0.
            migrationBuilder.AddColumn<bool>(
                name: "IsLegal",
                table: "PassiveDosimetryRecords",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IsEpdLegal",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "IsTldLegal",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "IsLegal",
                table: "PassiveDosimetryRecords");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "UserMedicals",
                newName: "IsArchived");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "UserMedicalFitnessCategoryRelationships",
                newName: "IsArchived");

            // Re-added as non-null with default false, so every row reads 0 after Down, whatever
            // value it held before Up.
            migrationBuilder.AddColumn<bool>(
                name: "IsUserOrientated",
                table: "TelemetrySessions",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "IsUserOrientated",
                table: "AssetTelemetrySessionRelationships",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }
    }
}
