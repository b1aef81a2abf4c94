/*
 * Adds three foreign keys on the routine-test tables, each set to Restrict, on Up, and drops the
 * same three on Down. The columns and their indexes already exist from
 * AddExpiryDateToRoutineTestResult, which created RoutineTestFieldDefinitions and
 * RoutineTestFieldValues without these constraints.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddIsEnabledToRoutineTestingDefinition : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQL Server checks existing rows when a constraint is added, so any
            // CustomFieldDefinitionId with no matching CustomFieldDefinitions row makes this step
            // fail.
            migrationBuilder.AddForeignKey(
                name: "FK_RoutineTestFieldDefinitions_CustomFieldDefinitions_CustomFieldDefinitionId",
                table: "RoutineTestFieldDefinitions",
                column: "CustomFieldDefinitionId",
                principalTable: "CustomFieldDefinitions",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_RoutineTestFieldDefinitions_RoutineTestDefinitions_RoutineTestDefinitionId",
                table: "RoutineTestFieldDefinitions",
                column: "RoutineTestDefinitionId",
                principalTable: "RoutineTestDefinitions",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // With Restrict, a RoutineTestFieldDefinitions row cannot be deleted while any
            // RoutineTestFieldValues row still points at it.
            migrationBuilder.AddForeignKey(
                name: "FK_RoutineTestFieldValues_RoutineTestFieldDefinitions_RoutineTestFieldDefinitionId",
                table: "RoutineTestFieldValues",
                column: "RoutineTestFieldDefinitionId",
                principalTable: "RoutineTestFieldDefinitions",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Only the constraints are dropped; the columns, indexes and data in both tables stay
            // as they were.
            migrationBuilder.DropForeignKey(
                name: "FK_RoutineTestFieldDefinitions_CustomFieldDefinitions_CustomFieldDefinitionId",
                table: "RoutineTestFieldDefinitions");

            migrationBuilder.DropForeignKey(
                name: "FK_RoutineTestFieldDefinitions_RoutineTestDefinitions_RoutineTestDefinitionId",
                table: "RoutineTestFieldDefinitions");

            migrationBuilder.DropForeignKey(
                name: "FK_RoutineTestFieldValues_RoutineTestFieldDefinitions_RoutineTestFieldDefinitionId",
                table: "RoutineTestFieldValues");
        }
    }
}
