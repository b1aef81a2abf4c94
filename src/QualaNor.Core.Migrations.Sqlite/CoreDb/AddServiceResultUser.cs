/*
 * Gives RoutineTestResults rows an optional link to a Users row when the EF Core migration runs
 * against SQLite, and removes that link on rollback. Up adds the column, indexes it and then
 * constrains it, while Down undoes those steps in reverse order.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230713100729_AddServiceResultUser")]
    public partial class AddServiceResultUser : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing result rows stay valid with no user recorded.
            migrationBuilder.AddColumn<byte[]>(
                name: "UserId",
                table: "RoutineTestResults",
                type: "BLOB",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestResults_UserId",
                table: "RoutineTestResults",
                column: "UserId");

            // No delete behaviour is passed, so EF Core's default of no referential action
            // applies.
            migrationBuilder.AddForeignKey(
                name: "FK_RoutineTestResults_Users_UserId",
                table: "RoutineTestResults",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint and index go before the column because both depend on it.
            migrationBuilder.DropForeignKey(
                name: "FK_RoutineTestResults_Users_UserId",
                table: "RoutineTestResults");

            migrationBuilder.DropIndex(
                name: "IX_RoutineTestResults_UserId",
                table: "RoutineTestResults");

            // Any recorded user links are lost here.
            migrationBuilder.DropColumn(
                name: "UserId",
                table: "RoutineTestResults");
        }
    }
}
