/*
 * Renames the SensorTypes and Sensors tables to AssetTypes and Assets inside the CoreDbContext
 * schema and prepares both for several row kinds by adding a Discriminator column to each. Up runs
 * in three phases. First it drops every foreign key that touches the two tables, then their
 * primary keys and a unique index. Next it renames tables, columns and indexes and alters columns.
 * Last it recreates the keys, the index and the foreign keys under names built from the new table
 * names.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
	/// <inheritdoc />
	[DbContext(typeof(CoreDbContext))]
	[Migration("20230117120000_AddCustomAssets")]
	public partial class AddCustomAssets : Migration
	{
		/// <inheritdoc />
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			// Foreign keys come off first because SQL Server refuses to drop a primary key that a
			// foreign key still references, so the PK drops below depend on this block finishing.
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

			// These five are the Sensors table's own outgoing keys; their constraint names embed
			// the old table name, so they are dropped here and re-added under Assets names.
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

			// Dropping the primary keys lets them be re-added as PK_AssetTypes and PK_Assets once
			// the tables carry their new names.
			migrationBuilder.DropPrimaryKey(
				name: "PK_SensorTypes",
				table: "SensorTypes");

			migrationBuilder.DropPrimaryKey(
				name: "PK_Sensors",
				table: "Sensors");

			// This unique index is not renamed but recreated further down, after AssetTypeId
			// exists and DateDisabled has become nullable.
			migrationBuilder.DropIndex(
				name: "IX_Sensors_SensorTypeId_SerialNo_DateDisabled",
				table: "Sensors");

			// RenameTable keeps the existing rows, so no data copy is needed; every later step
			// must use the new table names.
			migrationBuilder.RenameTable(
				name: "SensorTypes",
				newName: "AssetTypes");

			migrationBuilder.RenameTable(
				name: "Sensors",
				newName: "Assets");

			// DbEntityTags is the only dependent table whose foreign key column is renamed; the
			// others keep SensorId or SensorTypeId and are re-pointed at the new tables below.
			migrationBuilder.RenameColumn(
				name: "SensorId",
				table: "DbEntityTags",
				newName: "AssetId");

			migrationBuilder.RenameIndex(
				name: "IX_DbEntityTags_SensorId",
				table: "DbEntityTags",
				newName: "IX_DbEntityTags_AssetId");

			migrationBuilder.RenameIndex(
				name: "IX_SensorTypes_DateSyncModified",
				table: "AssetTypes",
				newName: "IX_AssetTypes_DateSyncModified");

			migrationBuilder.RenameColumn(
				name: "SensorTypeId",
				table: "Assets",
				newName: "AssetTypeId");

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

			// Columns made nullable here and on Assets can be left empty by rows whose
			// Discriminator marks a kind that has no value for them.
			migrationBuilder.AlterColumn<bool>(
				name: "IsAutoTrimEnabled",
				table: "AssetTypes",
				type: "bit",
				nullable: true,
				oldClrType: typeof(bool),
				oldType: "bit");

			// IsDeleted is non-nullable with default false, so every existing asset type starts
			// out marked not deleted and with a null DateDeleted.
			migrationBuilder.AddColumn<DateTimeOffset>(
				name: "DateDeleted",
				table: "AssetTypes",
				type: "datetimeoffset",
				nullable: true);

			// Non-nullable with a default, so all existing rows are stamped "SensorType" when the
			// column is added; Assets rows get "Sensor" the same way below.
			migrationBuilder.AddColumn<string>(
				name: "Discriminator",
				table: "AssetTypes",
				type: "nvarchar(max)",
				nullable: false,
				defaultValue: "SensorType");

			migrationBuilder.AddColumn<bool>(
				name: "IsDeleted",
				table: "AssetTypes",
				type: "bit",
				nullable: false,
				defaultValue: false);

			migrationBuilder.AlterColumn<bool>(
				name: "SettingsInSync",
				table: "Assets",
				type: "bit",
				nullable: true,
				oldClrType: typeof(bool),
				oldType: "bit");

			migrationBuilder.AlterColumn<bool>(
				name: "IsStatic",
				table: "Assets",
				type: "bit",
				nullable: true,
				oldClrType: typeof(bool),
				oldType: "bit");

			migrationBuilder.AlterColumn<bool>(
				name: "IsEnabled",
				table: "Assets",
				type: "bit",
				nullable: true,
				oldClrType: typeof(bool),
				oldType: "bit");

			migrationBuilder.AlterColumn<TimeSpan>(
				name: "IdleTimeout",
				table: "Assets",
				type: "time",
				nullable: true,
				oldClrType: typeof(TimeSpan),
				oldType: "time");

			// Only nullability changes; the default stays DateTimeOffset.MinValue, so inserts that
			// omit DateDisabled still receive that value rather than null.
			migrationBuilder.AlterColumn<DateTimeOffset>(
				name: "DateDisabled",
				table: "Assets",
				type: "datetimeoffset",
				nullable: true,
				defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
				oldClrType: typeof(DateTimeOffset),
				oldType: "datetimeoffset",
				oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

			migrationBuilder.AddColumn<string>(
				name: "Discriminator",
				table: "Assets",
				type: "nvarchar(max)",
				nullable: false,
				defaultValue: "Sensor");

			// Both keys go back on the same ID column as before, now named after the renamed
			// tables.
			migrationBuilder.AddPrimaryKey(
				name: "PK_AssetTypes",
				table: "AssetTypes",
				column: "ID");

			migrationBuilder.AddPrimaryKey(
				name: "PK_Assets",
				table: "Assets",
				column: "ID");

			// The filter limits uniqueness to rows where SerialNo and DateDisabled are both set.
			// Two rows with type 5 and serial "A" and a null DateDisabled are both accepted. Two
			// rows with type 5, serial "A" and the same DateDisabled value are rejected.
			migrationBuilder.CreateIndex(
				name: "IX_Assets_AssetTypeId_SerialNo_DateDisabled",
				table: "Assets",
				columns: new[] { "AssetTypeId", "SerialNo", "DateDisabled" },
				unique: true,
				filter: "[SerialNo] IS NOT NULL AND [DateDisabled] IS NOT NULL");

			// Restrict means deleting an asset type fails while any asset still references it.
			migrationBuilder.AddForeignKey(
				name: "FK_Assets_AssetTypes_AssetTypeId",
				table: "Assets",
				column: "AssetTypeId",
				principalTable: "AssetTypes",
				principalColumn: "ID",
				onDelete: ReferentialAction.Restrict);

			// Keys added without onDelete use the migration builder's default of NoAction.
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

			// The dependent column keeps its SensorTypeId name; only the constraint name and the
			// principal table, now AssetTypes, change.
			migrationBuilder.AddForeignKey(
				name: "FK_BatchMoveChecklists_AssetTypes_SensorTypeId",
				table: "BatchMoveChecklists",
				column: "SensorTypeId",
				principalTable: "AssetTypes",
				principalColumn: "ID",
				onDelete: ReferentialAction.Restrict);

			migrationBuilder.AddForeignKey(
				name: "FK_DbEntityTags_Assets_AssetId",
				table: "DbEntityTags",
				column: "AssetId",
				principalTable: "Assets",
				principalColumn: "ID",
				onDelete: ReferentialAction.Restrict);

			// Events.SensorId is again covered by two constraints, matching the two that were
			// dropped at the start.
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

			migrationBuilder.AddForeignKey(
				name: "FK_issuereturn_Activities_AssetTypes_SensorTypeId",
				table: "issuereturn_Activities",
				column: "SensorTypeId",
				principalTable: "AssetTypes",
				principalColumn: "ID",
				onDelete: ReferentialAction.Restrict);

			// Like the other re-added keys, this one now points at the renamed Assets table while
			// its own column stays SensorId.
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

			migrationBuilder.AddForeignKey(
				name: "FK_MoveRecords_Assets_SensorId",
				table: "MoveRecords",
				column: "SensorId",
				principalTable: "Assets",
				principalColumn: "ID",
				onDelete: ReferentialAction.Restrict);

			// This is the last of the fifteen foreign keys dropped at the start to be restored;
			// the two additional Assets constraints on CustomerId and FacilityId raise the
			// re-added total to seventeen.
			migrationBuilder.AddForeignKey(
				name: "FK_ReturnChecks_AssetTypes_SensorTypeId",
				table: "ReturnChecks",
				column: "SensorTypeId",
				principalTable: "AssetTypes",
				principalColumn: "ID",
				onDelete: ReferentialAction.Restrict);
		}
	}
}
