/*
 * Reverts the AddCustomAssets schema change on SQL Server, turning the Assets and AssetTypes
 * tables back into Sensors and SensorTypes. Down first drops the foreign keys that point at or out
 * of those two tables, then their primary keys and the composite serial-number index, so nothing
 * blocks the column drops, renames and type changes that follow. After the renames, several
 * nullable columns are made required again with defaults. The keys and the unique index are then
 * rebuilt under the Sensor names, and the foreign keys are re-added against the renamed tables.
 * Each step names a table by the name it has at that point, so the order of calls matters.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddCustomAssets : Migration
    {
        /// <summary>
        /// EF Core calls Down when the database is rolled back below this migration, and the
        /// operations run in the order they are added to migrationBuilder.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys go first because SQL Server will not drop a primary key that a foreign
            // key still references. These constraints also carry Asset names that would no longer
            // match once the tables are renamed.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_AssetTypes_AssetTypeId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Customers_CustomerId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Customers_CustomerId1",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_EventTriggers_EventTriggerID",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Facilities_FacilityId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Facilities_FacilityId1",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_ScopedSensorSettings_ScopedSensorSettingsId",
                table: "Assets");

            // Dependent tables such as BatchMoveChecklists keep their SensorTypeId column. Only
            // the constraint pointing at AssetTypes is removed here, and it is recreated against
            // SensorTypes near the end.
            migrationBuilder.DropForeignKey(
                name: "FK_BatchMoveChecklists_AssetTypes_SensorTypeId",
                table: "BatchMoveChecklists");

            migrationBuilder.DropForeignKey(
                name: "FK_DbEntityTags_Assets_AssetId",
                table: "DbEntityTags");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_Assets_SensorId",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_Assets_SensorId1",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_EventTriggers_AssetTypes_SensorTypeId",
                table: "EventTriggers");

            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Activities_AssetTypes_SensorTypeId",
                table: "issuereturn_Activities");

            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Assets_SensorId",
                table: "issuereturn_Records");

            migrationBuilder.DropForeignKey(
                name: "FK_MoveOperationRules_AssetTypes_SensorTypeId",
                table: "MoveOperationRules");

            migrationBuilder.DropForeignKey(
                name: "FK_MoveRecords_Assets_SensorId",
                table: "MoveRecords");

            migrationBuilder.DropForeignKey(
                name: "FK_ReturnChecks_AssetTypes_SensorTypeId",
                table: "ReturnChecks");

            // The primary keys are dropped rather than renamed, so they can be recreated as
            // PK_SensorTypes and PK_Sensors once the tables have their old names. This step must
            // follow the foreign-key drops above.
            migrationBuilder.DropPrimaryKey(
                name: "PK_AssetTypes",
                table: "AssetTypes");

            migrationBuilder.DropPrimaryKey(
                name: "PK_Assets",
                table: "Assets");

            // This index covers DateDisabled, and SQL Server refuses to alter a column that an
            // index depends on. It therefore has to be gone before DateDisabled is made
            // non-nullable further down.
            migrationBuilder.DropIndex(
                name: "IX_Assets_AssetTypeId_SerialNo_DateDisabled",
                table: "Assets");

            // Dropping these columns discards what they hold in every row, so rolling back past
            // this point keeps neither the deleted flags nor the discriminator values.
            migrationBuilder.DropColumn(
                name: "DateDeleted",
                table: "AssetTypes");

            migrationBuilder.DropColumn(
                name: "Discriminator",
                table: "AssetTypes");

            migrationBuilder.DropColumn(
                name: "IsDeleted",
                table: "AssetTypes");

            migrationBuilder.DropColumn(
                name: "Discriminator",
                table: "Assets");

            // The renames come after the drops, and every later call names the table by its new
            // name, Sensors or SensorTypes.
            migrationBuilder.RenameTable(
                name: "AssetTypes",
                newName: "SensorTypes");

            migrationBuilder.RenameTable(
                name: "Assets",
                newName: "Sensors");

            // DbEntityTags keeps its link column but under the Sensor name, which matches the
            // foreign key FK_DbEntityTags_Sensors_SensorId re-added below.
            migrationBuilder.RenameColumn(
                name: "AssetId",
                table: "DbEntityTags",
                newName: "SensorId");

            migrationBuilder.RenameIndex(
                name: "IX_DbEntityTags_AssetId",
                table: "DbEntityTags",
                newName: "IX_DbEntityTags_SensorId");

            migrationBuilder.RenameIndex(
                name: "IX_AssetTypes_DateSyncModified",
                table: "SensorTypes",
                newName: "IX_SensorTypes_DateSyncModified");

            // The column is renamed before the unique index and the foreign key that use
            // SensorTypeId are created.
            migrationBuilder.RenameColumn(
                name: "AssetTypeId",
                table: "Sensors",
                newName: "SensorTypeId");

            migrationBuilder.RenameIndex(
                name: "IX_Assets_ScopedSensorSettingsId",
                table: "Sensors",
                newName: "IX_Sensors_ScopedSensorSettingsId");

            migrationBuilder.RenameIndex(
                name: "IX_Assets_FacilityId",
                table: "Sensors",
                newName: "IX_Sensors_FacilityId");

            migrationBuilder.RenameIndex(
                name: "IX_Assets_EventTriggerID",
                table: "Sensors",
                newName: "IX_Sensors_EventTriggerID");

            migrationBuilder.RenameIndex(
                name: "IX_Assets_DateSyncModified",
                table: "Sensors",
                newName: "IX_Sensors_DateSyncModified");

            migrationBuilder.RenameIndex(
                name: "IX_Assets_CustomerId",
                table: "Sensors",
                newName: "IX_Sensors_CustomerId");

            // Only the index name changes here, because the index already follows the column
            // renamed to SensorTypeId above.
            migrationBuilder.RenameIndex(
                name: "IX_Assets_AssetTypeId",
                table: "Sensors",
                newName: "IX_Sensors_SensorTypeId");

            // Making these bit columns required again needs a value for rows that held NULL, and
            // the default of false supplies it.
            migrationBuilder.AlterColumn<bool>(
                name: "IsAutoTrimEnabled",
                table: "SensorTypes",
                type: "bit",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "bit",
                oldNullable: true);

            migrationBuilder.AlterColumn<bool>(
                name: "SettingsInSync",
                table: "Sensors",
                type: "bit",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "bit",
                oldNullable: true);

            migrationBuilder.AlterColumn<bool>(
                name: "IsStatic",
                table: "Sensors",
                type: "bit",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "bit",
                oldNullable: true);

            migrationBuilder.AlterColumn<bool>(
                name: "IsEnabled",
                table: "Sensors",
                type: "bit",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "bit",
                oldNullable: true);

            // A TimeSpan with all zero parts is 00:00:00 in the time column, so that is the value
            // a now-required IdleTimeout falls back to.
            migrationBuilder.AlterColumn<TimeSpan>(
                name: "IdleTimeout",
                table: "Sensors",
                type: "time",
                nullable: false,
                defaultValue: new TimeSpan(0, 0, 0, 0, 0),
                oldClrType: typeof(TimeSpan),
                oldType: "time",
                oldNullable: true);

            // The default built here is 0001-01-01 00:00:00 with a zero offset, the same value as
            // the old default, so the column ends up required with an unchanged default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateDisabled",
                table: "Sensors",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldNullable: true,
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Both keys go back on the ID column, and the foreign keys added below need these
            // principal keys in place first.
            migrationBuilder.AddPrimaryKey(
                name: "PK_SensorTypes",
                table: "SensorTypes",
                column: "ID");

            migrationBuilder.AddPrimaryKey(
                name: "PK_Sensors",
                table: "Sensors",
                column: "ID");

            // The index is unique only among rows whose SerialNo is not NULL. For example, two
            // sensors with SensorTypeId 3 and SerialNo 'A' that both have the default DateDisabled
            // would collide. Rows with no serial number fall outside the filter and never
            // conflict.
            migrationBuilder.CreateIndex(
                name: "IX_Sensors_SensorTypeId_SerialNo_DateDisabled",
                table: "Sensors",
                columns: new[] { "SensorTypeId", "SerialNo", "DateDisabled" },
                unique: true,
                filter: "[SerialNo] IS NOT NULL");

            // Restrict means a SensorTypes row cannot be deleted while a checklist still points at
            // it, and the other Restrict keys below hold the same rule for their tables.
            migrationBuilder.AddForeignKey(
                name: "FK_BatchMoveChecklists_SensorTypes_SensorTypeId",
                table: "BatchMoveChecklists",
                column: "SensorTypeId",
                principalTable: "SensorTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_DbEntityTags_Sensors_SensorId",
                table: "DbEntityTags",
                column: "SensorId",
                principalTable: "Sensors",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // This key passes no onDelete, so EF Core's default action, NoAction, applies. The
            // next key is defined on the same SensorId column but uses Restrict.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_Sensors_SensorId",
                table: "Events",
                column: "SensorId",
                principalTable: "Sensors",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_Events_Sensors_SensorId1",
                table: "Events",
                column: "SensorId",
                principalTable: "Sensors",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_EventTriggers_SensorTypes_SensorTypeId",
                table: "EventTriggers",
                column: "SensorTypeId",
                principalTable: "SensorTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Activities_SensorTypes_SensorTypeId",
                table: "issuereturn_Activities",
                column: "SensorTypeId",
                principalTable: "SensorTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_Sensors_SensorId",
                table: "issuereturn_Records",
                column: "SensorId",
                principalTable: "Sensors",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_MoveOperationRules_SensorTypes_SensorTypeId",
                table: "MoveOperationRules",
                column: "SensorTypeId",
                principalTable: "SensorTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_MoveRecords_Sensors_SensorId",
                table: "MoveRecords",
                column: "SensorId",
                principalTable: "Sensors",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_ReturnChecks_SensorTypes_SensorTypeId",
                table: "ReturnChecks",
                column: "SensorTypeId",
                principalTable: "SensorTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // The keys from Sensors to Customers, EventTriggers, Facilities, ScopedSensorSettings
            // and SensorTypes come last, once every principal table, primary key and renamed
            // column exists.
            migrationBuilder.AddForeignKey(
                name: "FK_Sensors_Customers_CustomerId",
                table: "Sensors",
                column: "CustomerId",
                principalTable: "Customers",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Sensors_EventTriggers_EventTriggerID",
                table: "Sensors",
                column: "EventTriggerID",
                principalTable: "EventTriggers",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Sensors_Facilities_FacilityId",
                table: "Sensors",
                column: "FacilityId",
                principalTable: "Facilities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Sensors_ScopedSensorSettings_ScopedSensorSettingsId",
                table: "Sensors",
                column: "ScopedSensorSettingsId",
                principalTable: "ScopedSensorSettings",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // SensorTypeId here is the column renamed from AssetTypeId above. Adding the
            // constraint checks the existing Sensors rows against SensorTypes.ID, so a row whose
            // type id is missing from SensorTypes makes this step fail.
            migrationBuilder.AddForeignKey(
                name: "FK_Sensors_SensorTypes_SensorTypeId",
                table: "Sensors",
                column: "SensorTypeId",
                principalTable: "SensorTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
