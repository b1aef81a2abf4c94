/*
 * Schema migration for the SQL Server core database that links routine tests to failure handling.
 * Up adds a result state column, an optional asset-state reference on test definitions and an
 * optional test-field-definition reference on custom field values, then indexes and constrains
 * both references. Down removes the same objects in reverse dependency order.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;


#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
	[DbContext(typeof(CoreDbContext))]
	[Migration("20230117120018_AddRoutineTestFailureConditions")]
	public partial class AddRoutineTestFailureConditions : Migration
	{
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			// Non-nullable with default 0, so existing result rows get State 0 instead of the
			// column add failing on rows without a value.
			migrationBuilder.AddColumn<int>(
				name: "State",
				table: "RoutineTestResults",
				type: "int",
				nullable: false,
				defaultValue: 0);

			// Nullable so existing definitions need no failure state; rows left null are not
			// checked by the foreign key added below.
			migrationBuilder.AddColumn<Guid>(
				name: "FailureStateId",
				table: "RoutineTestDefinitions",
				type: "uniqueidentifier",
				nullable: true);

			migrationBuilder.AddColumn<Guid>(
				name: "RoutineTestFieldDefinitionId",
				table: "CustomFieldValues",
				type: "uniqueidentifier",
				nullable: true);

			// Each new reference column is indexed before its foreign key is added.
			migrationBuilder.CreateIndex(
				name: "IX_RoutineTestDefinitions_FailureStateId",
				table: "RoutineTestDefinitions",
				column: "FailureStateId");

			migrationBuilder.CreateIndex(
				name: "IX_CustomFieldValues_RoutineTestFieldDefinitionId",
				table: "CustomFieldValues",
				column: "RoutineTestFieldDefinitionId");

			// Restrict makes deleting a referenced RoutineTestFieldDefinitions row fail instead of
			// cascading to custom field values.
			migrationBuilder.AddForeignKey(
				name: "FK_CustomFieldValues_RoutineTestFieldDefinitions_RoutineTestFieldDefinitionId",
				table: "CustomFieldValues",
				column: "RoutineTestFieldDefinitionId",
				principalTable: "RoutineTestFieldDefinitions",
				principalColumn: "ID",
				onDelete: ReferentialAction.Restrict);

			migrationBuilder.AddForeignKey(
				name: "FK_RoutineTestDefinitions_AssetStates_FailureStateId",
				table: "RoutineTestDefinitions",
				column: "FailureStateId",
				principalTable: "AssetStates",
				principalColumn: "ID",
				onDelete: ReferentialAction.Restrict);
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			// Foreign keys go first, then indexes, then columns, because SQL Server will not drop
			// a column that a constraint or index still depends on.
			migrationBuilder.DropForeignKey(
				name: "FK_CustomFieldValues_RoutineTestFieldDefinitions_RoutineTestFieldDefinitionId",
				table: "CustomFieldValues");

			migrationBuilder.DropForeignKey(
				name: "FK_RoutineTestDefinitions_AssetStates_FailureStateId",
				table: "RoutineTestDefinitions");

			migrationBuilder.DropIndex(
				name: "IX_RoutineTestDefinitions_FailureStateId",
				table: "RoutineTestDefinitions");

			migrationBuilder.DropIndex(
				name: "IX_CustomFieldValues_RoutineTestFieldDefinitionId",
				table: "CustomFieldValues");

			// Dropping these columns discards their stored data; running Up again restores State
			// as 0 and both references as null.
			migrationBuilder.DropColumn(
				name: "State",
				table: "RoutineTestResults");

			migrationBuilder.DropColumn(
				name: "FailureStateId",
				table: "RoutineTestDefinitions");

			migrationBuilder.DropColumn(
				name: "RoutineTestFieldDefinitionId",
				table: "CustomFieldValues");
		}
	}
}
