/*
 * An Entity Framework Core migration for the SQLite schema of CoreDbContext. Up adds an integer
 * State column to routine test results and two nullable BLOB reference columns, each with an index
 * and a foreign key. Down removes the same objects in reverse dependency order: keys first, then
 * indexes, then columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120018_AddRoutineTestFailureConditions")]
    public partial class AddRoutineTestFailureConditions : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing result rows receive 0 because the column is non-nullable; new rows that
            // omit State also get 0.
            migrationBuilder.AddColumn<int>(
                name: "State",
                table: "RoutineTestResults",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // Nullable, so existing definitions stay valid with no failure state; the BLOB type
            // matches the ID column it references.
            migrationBuilder.AddColumn<byte[]>(
                name: "FailureStateId",
                table: "RoutineTestDefinitions",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "RoutineTestFieldDefinitionId",
                table: "CustomFieldValues",
                type: "BLOB",
                nullable: true);

            // Indexing each new reference column lets lookups and the foreign key checks on
            // AssetStates or RoutineTestFieldDefinitions avoid full table scans.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestDefinitions_FailureStateId",
                table: "RoutineTestDefinitions",
                column: "FailureStateId");

            migrationBuilder.CreateIndex(
                name: "IX_CustomFieldValues_RoutineTestFieldDefinitionId",
                table: "CustomFieldValues",
                column: "RoutineTestFieldDefinitionId");

            // Restrict blocks deleting a RoutineTestFieldDefinitions row while any custom field
            // value still points at it; rows with a null reference are not checked.
            migrationBuilder.AddForeignKey(
                name: "FK_CustomFieldValues_RoutineTestFieldDefinitions_RoutineTestFieldDefinitionId",
                table: "CustomFieldValues",
                column: "RoutineTestFieldDefinitionId",
                principalTable: "RoutineTestFieldDefinitions",
                principalColumn: "ID",
                onUpdate: ReferentialAction.NoAction,
                onDelete: ReferentialAction.Restrict);

            // Deleting an AssetStates row fails while any routine test definition uses it as its
            // failure state.
            migrationBuilder.AddForeignKey(
                name: "FK_RoutineTestDefinitions_AssetStates_FailureStateId",
                table: "RoutineTestDefinitions",
                column: "FailureStateId",
                principalTable: "AssetStates",
                principalColumn: "ID",
                onUpdate: ReferentialAction.NoAction,
                onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign keys are dropped before their indexes and columns because they depend on
            // those columns.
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

            // Dropping these columns discards their stored values, so rolling back loses result
            // states and both reference links.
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
