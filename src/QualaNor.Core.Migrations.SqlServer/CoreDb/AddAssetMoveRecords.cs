/*
 * Moves the move-tracking schema from sensor-named columns to asset-named ones and makes the
 * Assets columns IsEnabled and DateDisabled required. Up drops the three foreign keys and the
 * unique Assets index first, then renames the columns and indexes, alters the two Assets columns,
 * and finally recreates the index and the keys against the new names. Down runs the same steps in
 * reverse with the old names and nullability. The keys go last in each direction so they are built
 * over columns that already carry their final names.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120003_AddAssetMoveRecords")]
    public partial class AddAssetMoveRecords : Migration
    {
        /// <summary>
        /// The foreign keys are dropped here rather than renamed, because their names embed the old
        /// column name; they are re-added under the new names at the end of this method.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_BatchMoveChecklists_AssetTypes_SensorTypeId",
                table: "BatchMoveChecklists");

            migrationBuilder.DropForeignKey(
                name: "FK_MoveOperationRules_AssetTypes_SensorTypeId",
                table: "MoveOperationRules");

            migrationBuilder.DropForeignKey(
                name: "FK_MoveRecords_Assets_SensorId",
                table: "MoveRecords");

            // The unique index includes DateDisabled, and SQL Server will not alter a column that
            // an index depends on, so the index must be dropped before the AlterColumn below and
            // recreated after it.
            migrationBuilder.DropIndex(
                name: "IX_Assets_AssetTypeId_SerialNo_DateDisabled",
                table: "Assets");

            // Only column names change in SensorMoveCriteria; the table keeps its name, both here
            // and in Down.
            migrationBuilder.RenameColumn(
                name: "TagsSensorMoveCriterion_ComparisonType",
                table: "SensorMoveCriteria",
                newName: "TagsAssetMoveCriterion_ComparisonType");

            migrationBuilder.RenameColumn(
                name: "SensorMoveCriterionType",
                table: "SensorMoveCriteria",
                newName: "AssetMoveCriterionType");

            // Each column rename is paired with a rename of its index, so that index names keep
            // matching their columns; Down reverses both in the same pairs.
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

            // IsEnabled goes from nullable to required, with false as the column default wherever
            // no value is supplied.
            migrationBuilder.AlterColumn<bool>(
                name: "IsEnabled",
                table: "Assets",
                type: "bit",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "bit",
                oldNullable: true);

            // DateDisabled becomes required, and its default is midnight on 1 January of year 1 at
            // a zero offset, the same default the nullable column already had. An asset that is
            // not disabled therefore carries that year-1 value rather than null.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDisabled",
                table: "Assets",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldNullable: true,
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // The filter no longer tests DateDisabled, because the column can't be null any more.
            // Rows are left out of the index only when SerialNo is null. For example, two assets
            // of type 5 with serial "A" and the default year-1 DateDisabled now collide. Under the
            // Down filter, such rows with a null DateDisabled were outside the index.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_AssetTypeId_SerialNo_DateDisabled",
                table: "Assets",
                columns: new[] { "AssetTypeId", "SerialNo", "DateDisabled" },
                unique: true,
                filter: "[SerialNo] IS NOT NULL");

            // Restrict means that deleting an AssetTypes row still referenced by a checklist is
            // refused rather than cascaded.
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

            // With Restrict, an Assets row that still has move records cannot be deleted until
            // those records are removed or repointed.
            migrationBuilder.AddForeignKey(
                name: "FK_MoveRecords_Assets_AssetId",
                table: "MoveRecords",
                column: "AssetId",
                principalTable: "Assets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Down drops the new-named keys and the index first, for the same reasons as in Up, before
        /// any rename or AlterColumn touches their columns.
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

            migrationBuilder.DropIndex(
                name: "IX_Assets_AssetTypeId_SerialNo_DateDisabled",
                table: "Assets");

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

            // IsEnabled goes back to nullable with no default. Values that Up wrote are kept, so
            // rows do not return to null.
            migrationBuilder.AlterColumn<bool>(
                name: "IsEnabled",
                table: "Assets",
                type: "bit",
                nullable: true,
                oldClrType: typeof(bool),
                oldType: "bit");

            // DateDisabled becomes nullable again but keeps its year-1 default. Rows that Up
            // filled with that value keep it rather than reverting to null.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDisabled",
                table: "Assets",
                type: "datetimeoffset",
                nullable: true,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // The index again skips rows with a null DateDisabled as well as a null SerialNo,
            // which matches the nullable column restored above.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_AssetTypeId_SerialNo_DateDisabled",
                table: "Assets",
                columns: new[] { "AssetTypeId", "SerialNo", "DateDisabled" },
                unique: true,
                filter: "[SerialNo] IS NOT NULL AND [DateDisabled] IS NOT NULL");

            // The keys are re-added under their old names over the renamed-back SensorTypeId and
            // SensorId columns, so this must follow the renames above. Their Restrict behaviour is
            // unchanged from Up.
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
