/*
 * Renames the Sensors and SensorTypes tables of CoreDbContext's SQLite schema to Assets and
 * AssetTypes, keeping their rows, and adds a Discriminator column to each so EF Core can map
 * several entity types onto one table. Up works in a fixed order: it drops the foreign keys that
 * touch either table and both primary keys, renames the tables, columns and indexes, relaxes some
 * columns to nullable, adds new columns, then re-adds the keys under names built from the new
 * tables. The attributes tie the migration to CoreDbContext and give it the id EF tooling uses to
 * order and record it.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20230117120000_AddCustomAssets")]
public partial class AddCustomAssets : Migration
{
	/// <inheritdoc />
	protected override void Up(MigrationBuilder migrationBuilder)
	{
		// Foreign keys are dropped before the tables are renamed because their names and principal
		// tables still say Sensors and SensorTypes. Each one dropped here is re-created at the end
		// of Up under an Assets or AssetTypes name.
		migrationBuilder.DropForeignKey(
			name: "FK_BatchMoveChecklists_SensorTypes_SensorTypeId",
			table: "BatchMoveChecklists");

		migrationBuilder.DropForeignKey(
			name: "FK_DbEntityTags_Sensors_SensorId",
			table: "DbEntityTags");

		migrationBuilder.DropForeignKey(
			name: "FK_Events_Sensors_SensorId",
			table: "Events");

		migrationBuilder.DropForeignKey(
			name: "FK_Events_Sensors_SensorId1",
			table: "Events");

		migrationBuilder.DropForeignKey(
			name: "FK_EventTriggers_SensorTypes_SensorTypeId",
			table: "EventTriggers");

		migrationBuilder.DropForeignKey(
			name: "FK_issuereturn_Activities_SensorTypes_SensorTypeId",
			table: "issuereturn_Activities");

		migrationBuilder.DropForeignKey(
			name: "FK_issuereturn_Records_Sensors_SensorId",
			table: "issuereturn_Records");

		migrationBuilder.DropForeignKey(
			name: "FK_MoveOperationRules_SensorTypes_SensorTypeId",
			table: "MoveOperationRules");

		migrationBuilder.DropForeignKey(
			name: "FK_MoveRecords_Sensors_SensorId",
			table: "MoveRecords");

		migrationBuilder.DropForeignKey(
			name: "FK_ReturnChecks_SensorTypes_SensorTypeId",
			table: "ReturnChecks");

		migrationBuilder.DropForeignKey(
			name: "FK_Sensors_Customers_CustomerId",
			table: "Sensors");

		migrationBuilder.DropForeignKey(
			name: "FK_Sensors_EventTriggers_EventTriggerID",
			table: "Sensors");

		migrationBuilder.DropForeignKey(
			name: "FK_Sensors_Facilities_FacilityId",
			table: "Sensors");

		migrationBuilder.DropForeignKey(
			name: "FK_Sensors_ScopedSensorSettings_ScopedSensorSettingsId",
			table: "Sensors");

		migrationBuilder.DropForeignKey(
			name: "FK_Sensors_SensorTypes_SensorTypeId",
			table: "Sensors");

		// Both primary keys are dropped so they can be re-added on the same ID column as
		// PK_AssetTypes and PK_Assets.
		migrationBuilder.DropPrimaryKey(
			name: "PK_SensorTypes",
			table: "SensorTypes");

		migrationBuilder.DropPrimaryKey(
			name: "PK_Sensors",
			table: "Sensors");

		// RenameTable keeps the existing rows, so sensor data is carried into Assets and
		// AssetTypes unchanged.
		migrationBuilder.RenameTable(
			name: "SensorTypes",
			newName: "AssetTypes");

		migrationBuilder.RenameTable(
			name: "Sensors",
			newName: "Assets");

		// DbEntityTags is the only dependent table whose column is renamed. BatchMoveChecklists,
		// Events, EventTriggers, MoveRecords and the other dependents keep SensorId or
		// SensorTypeId, so their new keys pair an Asset table name with the old column name.
		migrationBuilder.RenameColumn(
			name: "SensorId",
			table: "DbEntityTags",
			newName: "AssetId");

		migrationBuilder.RenameIndex(
			name: "IX_DbEntityTags_SensorId",
			table: "DbEntityTags",
			newName: "IX_DbEntityTags_AssetId");

		// The index renames run after RenameTable, so they must name the new table, AssetTypes or
		// Assets, not the old one.
		migrationBuilder.RenameIndex(
			name: "IX_SensorTypes_DateSyncModified",
			table: "AssetTypes",
			newName: "IX_AssetTypes_DateSyncModified");

		// Renaming the column inside Assets leaves its indexes with the old names, which is why
		// the two SensorTypeId indexes are renamed right after.
		migrationBuilder.RenameColumn(
			name: "SensorTypeId",
			table: "Assets",
			newName: "AssetTypeId");

		migrationBuilder.RenameIndex(
			name: "IX_Sensors_SensorTypeId_SerialNo_DateDisabled",
			table: "Assets",
			newName: "IX_Assets_AssetTypeId_SerialNo_DateDisabled");

		migrationBuilder.RenameIndex(
			name: "IX_Sensors_SensorTypeId",
			table: "Assets",
			newName: "IX_Assets_AssetTypeId");

		migrationBuilder.RenameIndex(
			name: "IX_Sensors_ScopedSensorSettingsId",
			table: "Assets",
			newName: "IX_Assets_ScopedSensorSettingsId");

		migrationBuilder.RenameIndex(
			name: "IX_Sensors_FacilityId",
			table: "Assets",
			newName: "IX_Assets_FacilityId");

		migrationBuilder.RenameIndex(
			name: "IX_Sensors_EventTriggerID",
			table: "Assets",
			newName: "IX_Assets_EventTriggerID");

		migrationBuilder.RenameIndex(
			name: "IX_Sensors_DateSyncModified",
			table: "Assets",
			newName: "IX_Assets_DateSyncModified");

		migrationBuilder.RenameIndex(
			name: "IX_Sensors_CustomerId",
			table: "Assets",
			newName: "IX_Assets_CustomerId");

		// Only the NOT NULL rule changes here and in the four Assets columns below; stored values
		// are kept, and rows written later may leave the column empty.
		migrationBuilder.AlterColumn<bool>(
			name: "IsAutoTrimEnabled",
			table: "AssetTypes",
			type: "INTEGER",
			nullable: true,
			oldClrType: typeof(bool),
			oldType: "INTEGER");

		// DateDeleted is nullable, so existing rows get no value and need no default.
		migrationBuilder.AddColumn<string>(
			name: "DateDeleted",
			table: "AssetTypes",
			type: "TEXT",
			nullable: true);

		// The column is NOT NULL, so the default is needed to fill it on existing rows, and every
		// current AssetTypes row becomes "SensorType". EF Core reads this column to decide which
		// entity type to build for each row.
		migrationBuilder.AddColumn<string>(
			name: "Discriminator",
			table: "AssetTypes",
			type: "TEXT",
			nullable: false,
			defaultValue: "SensorType");

		// With the false default, every existing type reads as not deleted.
		migrationBuilder.AddColumn<bool>(
			name: "IsDeleted",
			table: "AssetTypes",
			type: "INTEGER",
			nullable: false,
			defaultValue: false);

		migrationBuilder.AlterColumn<bool>(
			name: "SettingsInSync",
			table: "Assets",
			type: "INTEGER",
			nullable: true,
			oldClrType: typeof(bool),
			oldType: "INTEGER");

		migrationBuilder.AlterColumn<bool>(
			name: "IsStatic",
			table: "Assets",
			type: "INTEGER",
			nullable: true,
			oldClrType: typeof(bool),
			oldType: "INTEGER");

		migrationBuilder.AlterColumn<bool>(
			name: "IsEnabled",
			table: "Assets",
			type: "INTEGER",
			nullable: true,
			oldClrType: typeof(bool),
			oldType: "INTEGER");

		// The TimeSpan is stored as TEXT, and only its nullability changes.
		migrationBuilder.AlterColumn<TimeSpan>(
			name: "IdleTimeout",
			table: "Assets",
			type: "TEXT",
			nullable: true,
			oldClrType: typeof(TimeSpan),
			oldType: "TEXT");

		// The default value stays the same; the column only becomes nullable.
		migrationBuilder.AlterColumn<string>(
			name: "DateDisabled",
			table: "Assets",
			type: "TEXT",
			nullable: true,
			defaultValue: "0001-01-01 00:00:00+00:00",
			oldClrType: typeof(string),
			oldType: "TEXT",
			oldDefaultValue: "0001-01-01 00:00:00+00:00");

		// Every row moved over from Sensors is tagged "Sensor" through this default, in step with
		// the "SensorType" tag on AssetTypes.
		migrationBuilder.AddColumn<string>(
			name: "Discriminator",
			table: "Assets",
			type: "TEXT",
			nullable: false,
			defaultValue: "Sensor");

		// The primary keys come back before any foreign key because each new foreign key points at
		// an ID column as its principal key.
		migrationBuilder.AddPrimaryKey(
			name: "PK_AssetTypes",
			table: "AssetTypes",
			column: "ID");

		migrationBuilder.AddPrimaryKey(
			name: "PK_Assets",
			table: "Assets",
			column: "ID");

		// With Restrict, deleting an AssetTypes row fails while any Assets row still refers to it
		// through AssetTypeId.
		migrationBuilder.AddForeignKey(
			name: "FK_Assets_AssetTypes_AssetTypeId",
			table: "Assets",
			column: "AssetTypeId",
			principalTable: "AssetTypes",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		// No onDelete is given, so AddForeignKey's default, ReferentialAction.NoAction, applies to
		// this key.
		migrationBuilder.AddForeignKey(
			name: "FK_Assets_Customers_CustomerId",
			table: "Assets",
			column: "CustomerId",
			principalTable: "Customers",
			principalColumn: "ID");

		migrationBuilder.AddForeignKey(
			name: "FK_Assets_Customers_CustomerId1",
			table: "Assets",
			column: "CustomerId",
			principalTable: "Customers",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		migrationBuilder.AddForeignKey(
			name: "FK_Assets_EventTriggers_EventTriggerID",
			table: "Assets",
			column: "EventTriggerID",
			principalTable: "EventTriggers",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		migrationBuilder.AddForeignKey(
			name: "FK_Assets_Facilities_FacilityId",
			table: "Assets",
			column: "FacilityId",
			principalTable: "Facilities",
			principalColumn: "ID");

		migrationBuilder.AddForeignKey(
			name: "FK_Assets_Facilities_FacilityId1",
			table: "Assets",
			column: "FacilityId",
			principalTable: "Facilities",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		migrationBuilder.AddForeignKey(
			name: "FK_Assets_ScopedSensorSettings_ScopedSensorSettingsId",
			table: "Assets",
			column: "ScopedSensorSettingsId",
			principalTable: "ScopedSensorSettings",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		// The dependent column is still SensorTypeId, but it now refers to the ID of AssetTypes.
		migrationBuilder.AddForeignKey(
			name: "FK_BatchMoveChecklists_AssetTypes_SensorTypeId",
			table: "BatchMoveChecklists",
			column: "SensorTypeId",
			principalTable: "AssetTypes",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		// This key uses the AssetId column made by the earlier rename in DbEntityTags, so the
		// rename has to happen before this step.
		migrationBuilder.AddForeignKey(
			name: "FK_DbEntityTags_Assets_AssetId",
			table: "DbEntityTags",
			column: "AssetId",
			principalTable: "Assets",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		// Events keeps its SensorId column and now points it at Assets; like the Customers and
		// Facilities keys, it takes the default NoAction.
		migrationBuilder.AddForeignKey(
			name: "FK_Events_Assets_SensorId",
			table: "Events",
			column: "SensorId",
			principalTable: "Assets",
			principalColumn: "ID");

		migrationBuilder.AddForeignKey(
			name: "FK_Events_Assets_SensorId1",
			table: "Events",
			column: "SensorId",
			principalTable: "Assets",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		migrationBuilder.AddForeignKey(
			name: "FK_EventTriggers_AssetTypes_SensorTypeId",
			table: "EventTriggers",
			column: "SensorTypeId",
			principalTable: "AssetTypes",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		// The issuereturn tables are handled the same way: the column names stay, and only the
		// principal table and key name change.
		migrationBuilder.AddForeignKey(
			name: "FK_issuereturn_Activities_AssetTypes_SensorTypeId",
			table: "issuereturn_Activities",
			column: "SensorTypeId",
			principalTable: "AssetTypes",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		migrationBuilder.AddForeignKey(
			name: "FK_issuereturn_Records_Assets_SensorId",
			table: "issuereturn_Records",
			column: "SensorId",
			principalTable: "Assets",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		migrationBuilder.AddForeignKey(
			name: "FK_MoveOperationRules_AssetTypes_SensorTypeId",
			table: "MoveOperationRules",
			column: "SensorTypeId",
			principalTable: "AssetTypes",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		// MoveRecords rows block deletion of the asset they refer to, because of Restrict.
		migrationBuilder.AddForeignKey(
			name: "FK_MoveRecords_Assets_SensorId",
			table: "MoveRecords",
			column: "SensorId",
			principalTable: "Assets",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);

		// This is the last key put back, and with it every foreign key dropped at the start of Up
		// exists again under its new name.
		migrationBuilder.AddForeignKey(
			name: "FK_ReturnChecks_AssetTypes_SensorTypeId",
			table: "ReturnChecks",
			column: "SensorTypeId",
			principalTable: "AssetTypes",
			principalColumn: "ID",
			onDelete: ReferentialAction.Restrict);
	}
}
