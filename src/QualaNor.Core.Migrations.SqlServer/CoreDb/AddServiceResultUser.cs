/*
 * Adds an optional link from each RoutineTestResults row to a Users row, and removes it on
 * rollback. Up creates the column, indexes it and then adds the foreign key; Down undoes these
 * steps in reverse order.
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
    [Migration("20230713100550_AddServiceResultUser")]
    public partial class AddServiceResultUser : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing result rows stay valid with a null user.
            migrationBuilder.AddColumn<Guid>(
                name: "UserId",
                table: "RoutineTestResults",
                type: "uniqueidentifier",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestResults_UserId",
                table: "RoutineTestResults",
                column: "UserId");

            // With NoAction, SQL Server rejects deleting a user that result rows still reference,
            // rather than cascading or nulling.
            migrationBuilder.AddForeignKey(
                name: "FK_RoutineTestResults_Users_UserId",
                table: "RoutineTestResults",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key goes first because it depends on the column.
            migrationBuilder.DropForeignKey(
                name: "FK_RoutineTestResults_Users_UserId",
                table: "RoutineTestResults");

            migrationBuilder.DropIndex(
                name: "IX_RoutineTestResults_UserId",
                table: "RoutineTestResults");

            // Dropping the column discards every stored user link.
            migrationBuilder.DropColumn(
                name: "UserId",
                table: "RoutineTestResults");
        }
    }
}
