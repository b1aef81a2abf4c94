/*
 * Adds two optional user references, IssuedById and ReturnedById, to issuereturn_Records, each
 * indexed and tied to Users.ID by a foreign key. Up builds them alongside the existing UserId key,
 * and Down takes them out again in dependency order. Both methods drop the UserId foreign key and
 * re-create it with the same target and delete rule.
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
    [Migration("20260703022129_ADoseAmendmentShouldShowWhoMadeTheAmendment")]
    public partial class ADoseAmendmentShouldShowWhoMadeTheAmendment : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The UserId key is dropped here and re-created as the last step of Up with the same
            // column, principal and Restrict rule, so after Up the table carries three foreign
            // keys to Users.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Users_UserId",
                table: "issuereturn_Records");

            // Both new columns are nullable, so existing rows simply receive NULL and no default
            // value is needed. A Guid maps to SQL Server's uniqueidentifier.
            migrationBuilder.AddColumn<Guid>(
                name: "IssuedById",
                table: "issuereturn_Records",
                type: "uniqueidentifier",
                nullable: true);

            migrationBuilder.AddColumn<Guid>(
                name: "ReturnedById",
                table: "issuereturn_Records",
                type: "uniqueidentifier",
                nullable: true);

            // Each new key column gets its own index.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_IssuedById",
                table: "issuereturn_Records",
                column: "IssuedById");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_ReturnedById",
                table: "issuereturn_Records",
                column: "ReturnedById");

            // Restrict means deleting a Users row that is still referenced through IssuedById or
            // ReturnedById fails, rather than cascading or setting the column to NULL.
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_Users_IssuedById",
                table: "issuereturn_Records",
                column: "IssuedById",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_Users_ReturnedById",
                table: "issuereturn_Records",
                column: "ReturnedById",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_Users_UserId",
                table: "issuereturn_Records",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // All three constraints are removed first, because SQL Server will not drop an index
            // or column that a foreign key still depends on.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Users_IssuedById",
                table: "issuereturn_Records");

            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Users_ReturnedById",
                table: "issuereturn_Records");

            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Users_UserId",
                table: "issuereturn_Records");

            // Indexes go before their columns for the same reason: a column still covered by an
            // index cannot be dropped.
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_IssuedById",
                table: "issuereturn_Records");

            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_ReturnedById",
                table: "issuereturn_Records");

            migrationBuilder.DropColumn(
                name: "IssuedById",
                table: "issuereturn_Records");

            migrationBuilder.DropColumn(
                name: "ReturnedById",
                table: "issuereturn_Records");

            // Restoring the UserId key leaves the table with a single foreign key to Users, as it
            // had before Up ran.
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_Users_UserId",
                table: "issuereturn_Records",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
