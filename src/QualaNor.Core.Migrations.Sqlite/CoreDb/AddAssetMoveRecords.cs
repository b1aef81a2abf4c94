/*
 * Renames the sensor-named move columns, indexes and foreign keys in the SQLite core database to
 * asset-named ones, and makes the asset enable columns required. Up drops the three foreign keys
 * on the old columns first, renames the columns and their indexes, tightens the two Assets
 * columns, and then adds the foreign keys back under the new names. Down runs the same three
 * phases in mirror order to restore the sensor names and make the two Assets columns nullable
 * again. The table names stay the same in both directions, including SensorMoveCriteria, where
 * only the columns are renamed.
 */
using Microsoft.EntityFrameworkCore;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120003_AddAssetMoveRecords")]
    public partial class AddAssetMoveRecords : Migration
    {
        /// <summary>
        /// Applies the rename: all three foreign keys must be gone before any column they cover is
        /// renamed, and they are only added back once the renamed columns and indexes exist.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint names embed the old column name, so the keys are dropped and later
            // created under new names instead of being kept.
            migrationBuilder.DropForeignKey(
                name: "FK_BatchMoveChecklists_AssetTypes_SensorTypeId",
                table: "BatchMoveChecklists");

            migrationBuilder.DropForeignKey(
                name: "FK_MoveOperationRules_AssetTypes_SensorTypeId",
                table: "MoveOperationRules");

            migrationBuilder.DropForeignKey(
                name: "FK_MoveRecords_Assets_SensorId",
                table: "MoveRecords");

            // The columns of SensorMoveCriteria are renamed in place; the table itself keeps its
            // sensor-based name.
            migrationBuilder.RenameColumn(
                name: "TagsSensorMoveCriterion_ComparisonType",
                table: "SensorMoveCriteria",
                newName: "TagsAssetMoveCriterion_ComparisonType");

            migrationBuilder.RenameColumn(
                name: "SensorMoveCriterionType",
                table: "SensorMoveCriteria",
                newName: "AssetMoveCriterionType");

            // Each renamed foreign-key column is paired with a rename of its index, so the index
            // name keeps matching its column, for example IX_MoveRecords_SensorId becoming
            // IX_MoveRecords_AssetId.
            migrationBuilder.RenameColumn(
                name: "SensorId",
                table: "MoveRecords",
                newName: "AssetId");

            migrationBuilder.RenameIndex(
                name: "IX_MoveRecords_SensorId",
                table: "MoveRecords",
                newName: "IX_MoveRecords_AssetId");

            migrationBuilder.RenameColumn(
                name: "SensorTypeId",
                table: "MoveOperationRules",
                newName: "AssetTypeId");

            migrationBuilder.RenameIndex(
                name: "IX_MoveOperationRules_SensorTypeId",
                table: "MoveOperationRules",
                newName: "IX_MoveOperationRules_AssetTypeId");

            migrationBuilder.RenameColumn(
                name: "SensorTypeId",
                table: "BatchMoveChecklists",
                newName: "AssetTypeId");

            migrationBuilder.RenameIndex(
                name: "IX_BatchMoveChecklists_SensorTypeId",
                table: "BatchMoveChecklists",
                newName: "IX_BatchMoveChecklists_AssetTypeId");

            // IsEnabled changes from nullable to required, with false as its default value.
            migrationBuilder.AlterColumn<bool>(
                name: "IsEnabled",
                table: "Assets",
                type: "INTEGER",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "INTEGER",
                oldNullable: true);

            // DateDisabled becomes required, but its text default stays the same before and after,
            // so only nullability changes here.
            migrationBuilder.AlterColumn<string>(
                name: "DateDisabled",
                table: "Assets",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true,
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // Each key is recreated on the renamed column with Restrict on delete, so a referenced
            // AssetTypes or Assets row cannot be deleted while rows still point at it.
            migrationBuilder.AddForeignKey(
                name: "FK_BatchMoveChecklists_AssetTypes_AssetTypeId",
                table: "BatchMoveChecklists",
                column: "AssetTypeId",
                principalTable: "AssetTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_MoveOperationRules_AssetTypes_AssetTypeId",
                table: "MoveOperationRules",
                column: "AssetTypeId",
                principalTable: "AssetTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // MoveRecords.AssetId now references Assets.ID under a constraint name that matches
            // the new column.
            migrationBuilder.AddForeignKey(
                name: "FK_MoveRecords_Assets_AssetId",
                table: "MoveRecords",
                column: "AssetId",
                principalTable: "Assets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Reverses Up in the same drop, rename, alter, re-add order, so the asset-named keys come
        /// off before their columns are renamed back.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_BatchMoveChecklists_AssetTypes_AssetTypeId",
                table: "BatchMoveChecklists");

            migrationBuilder.DropForeignKey(
                name: "FK_MoveOperationRules_AssetTypes_AssetTypeId",
                table: "MoveOperationRules");

            migrationBuilder.DropForeignKey(
                name: "FK_MoveRecords_Assets_AssetId",
                table: "MoveRecords");

            // These renames return each column and index to its sensor-based name, in the same
            // sequence as in Up.
            migrationBuilder.RenameColumn(
                name: "TagsAssetMoveCriterion_ComparisonType",
                table: "SensorMoveCriteria",
                newName: "TagsSensorMoveCriterion_ComparisonType");

            migrationBuilder.RenameColumn(
                name: "AssetMoveCriterionType",
                table: "SensorMoveCriteria",
                newName: "SensorMoveCriterionType");

            migrationBuilder.RenameColumn(
                name: "AssetId",
                table: "MoveRecords",
                newName: "SensorId");

            migrationBuilder.RenameIndex(
                name: "IX_MoveRecords_AssetId",
                table: "MoveRecords",
                newName: "IX_MoveRecords_SensorId");

            migrationBuilder.RenameColumn(
                name: "AssetTypeId",
                table: "MoveOperationRules",
                newName: "SensorTypeId");

            migrationBuilder.RenameIndex(
                name: "IX_MoveOperationRules_AssetTypeId",
                table: "MoveOperationRules",
                newName: "IX_MoveOperationRules_SensorTypeId");

            migrationBuilder.RenameColumn(
                name: "AssetTypeId",
                table: "BatchMoveChecklists",
                newName: "SensorTypeId");

            migrationBuilder.RenameIndex(
                name: "IX_BatchMoveChecklists_AssetTypeId",
                table: "BatchMoveChecklists",
                newName: "IX_BatchMoveChecklists_SensorTypeId");

            // IsEnabled becomes nullable again without a default; Down does not restore any nulls
            // that were replaced when Up made the column required.
            migrationBuilder.AlterColumn<bool>(
                name: "IsEnabled",
                table: "Assets",
                type: "INTEGER",
                nullable: true,
                oldClrType: typeof(bool),
                oldType: "INTEGER");

            // DateDisabled regains nullability and keeps the same default it had in Up.
            migrationBuilder.AlterColumn<string>(
                name: "DateDisabled",
                table: "Assets",
                type: "TEXT",
                nullable: true,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // The old sensor-named constraints are recreated on the restored columns with the same
            // Restrict delete rule as before.
            migrationBuilder.AddForeignKey(
                name: "FK_BatchMoveChecklists_AssetTypes_SensorTypeId",
                table: "BatchMoveChecklists",
                column: "SensorTypeId",
                principalTable: "AssetTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_MoveOperationRules_AssetTypes_SensorTypeId",
                table: "MoveOperationRules",
                column: "SensorTypeId",
                principalTable: "AssetTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_MoveRecords_Assets_SensorId",
                table: "MoveRecords",
                column: "SensorId",
                principalTable: "Assets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
