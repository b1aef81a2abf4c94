/*
 * Schema migration for CoreDbContext that lets a RoutineTestDefinitions row refer to another row
 * of the same table: Up adds a nullable column, indexes it, then adds a foreign key from it to the
 * table's own ID.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230619170432_AddRelatedServiceDefinition")]
    public partial class AddRelatedServiceDefinition : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in the table get null here and need no matching row when
            // the foreign key below is added.
            migrationBuilder.AddColumn<Guid>(
                name: "ServiceDefinitionId",
                table: "RoutineTestDefinitions",
                type: "uniqueidentifier",
                nullable: true);

            // Index on the referencing column, so rows can be looked up by the row they point to.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestDefinitions_ServiceDefinitionId",
                table: "RoutineTestDefinitions",
                column: "ServiceDefinitionId");

            // Self-reference: the principal table is this same table, so each non-null
            // ServiceDefinitionId must match an existing ID in RoutineTestDefinitions.
            migrationBuilder.AddForeignKey(
                name: "FK_RoutineTestDefinitions_RoutineTestDefinitions_ServiceDefinitionId",
                table: "RoutineTestDefinitions",
                column: "ServiceDefinitionId",
                principalTable: "RoutineTestDefinitions",
                principalColumn: "ID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
