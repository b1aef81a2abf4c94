/*
 * Reworks the asset calibration and relationship bookkeeping columns. Up drops a unique index on
 * Assets and two NOT NULL server timestamps from AssetTypeRoutineTestDefinitionRelationships. It
 * then renames the stored calibration due date to an override column and adds nullable DateDeleted
 * and CalculatedCalibrationDueDate text columns. Down reverses these groups, re-adding the dropped
 * timestamps with a default and rebuilding the unique index last, once the columns it covers are
 * back.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AssetCalibrationDueDate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The unique index is dropped first in Up, so while this migration is applied, rows
            // that share AssetTypeId, SerialNo and DateDisabled are accepted.
            migrationBuilder.DropIndex(
                name: "IX_Assets_AssetTypeId_SerialNo_DateDisabled",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "DateServerCreated",
                table: "AssetTypeRoutineTestDefinitionRelationships");

            migrationBuilder.DropColumn(
                name: "DateServerModified",
                table: "AssetTypeRoutineTestDefinitionRelationships");

            // A rename keeps the stored values, so each existing due date becomes that asset's
            // override value without any copying.
            migrationBuilder.RenameColumn(
                name: "CalibrationDueDate",
                table: "Assets",
                newName: "OverrideCalibrationDueDate");

            migrationBuilder.AddColumn<string>(
                name: "DateDeleted",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                type: "TEXT",
                nullable: true);

            // No default is given, so CalculatedCalibrationDueDate starts as NULL on every
            // existing asset until something writes it.
            migrationBuilder.AddColumn<string>(
                name: "CalculatedCalibrationDueDate",
                table: "Assets",
                type: "TEXT",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes the two added columns first, discarding their values, before the rename
            // back restores the old column name.
            migrationBuilder.DropColumn(
                name: "DateDeleted",
                table: "AssetTypeRoutineTestDefinitionRelationships");

            migrationBuilder.DropColumn(
                name: "CalculatedCalibrationDueDate",
                table: "Assets");

            migrationBuilder.RenameColumn(
                name: "OverrideCalibrationDueDate",
                table: "Assets",
                newName: "CalibrationDueDate");

            // The timestamps dropped in Up cannot be recovered. Because the columns return as NOT
            // NULL, SQLite needs the default, and every row gets the minimum DateTimeOffset value
            // in text form.
            migrationBuilder.AddColumn<string>(
                name: "DateServerCreated",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateServerModified",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Rebuilding the unique index fails if rows written while it was absent share
            // AssetTypeId, SerialNo and DateDisabled. SQLite treats NULLs as distinct in a unique
            // index, so rows whose DateDisabled is NULL never collide.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_AssetTypeId_SerialNo_DateDisabled",
                table: "Assets",
                columns: new[] { "AssetTypeId", "SerialNo", "DateDisabled" },
                unique: true);
        }
    }
}
