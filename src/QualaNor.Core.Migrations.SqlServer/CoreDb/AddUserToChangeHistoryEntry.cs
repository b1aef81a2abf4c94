/*
 * Adds a nullable UserId column to ChangeHistoryEntry on SQL Server, indexes it and links it by
 * foreign key to Users.Id, while Down undoes these three steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230504150127_AddUserToChangeHistoryEntry")]
    public partial class AddUserToChangeHistoryEntry : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, as in the SQLite migration: existing rows get null, which the foreign key
            // below accepts, where a default of 0 would name no user and stop the migration.
            migrationBuilder.AddColumn<int>(
                name: "UserId",
                table: "ChangeHistoryEntry",
                type: "int",
                nullable: true);

            // The index lets a cascade delete from Users find a user's entries by UserId without
            // scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_ChangeHistoryEntry_UserId",
                table: "ChangeHistoryEntry",
                column: "UserId");

            // With Cascade, deleting a user also deletes every entry that names them, while
            // entries whose UserId is null stay.
            migrationBuilder.AddForeignKey(
                name: "FK_ChangeHistoryEntry_Users_UserId",
                table: "ChangeHistoryEntry",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint goes first because SQL Server will not drop a column that a foreign
            // key still uses.
            migrationBuilder.DropForeignKey(
                name: "FK_ChangeHistoryEntry_Users_UserId",
                table: "ChangeHistoryEntry");

            // The index, like the constraint, must be gone before the column can be dropped.
            migrationBuilder.DropIndex(
                name: "IX_ChangeHistoryEntry_UserId",
                table: "ChangeHistoryEntry");

            // This discards the recorded user of every entry, and running Up again brings the
            // column back holding null.
            migrationBuilder.DropColumn(
                name: "UserId",
                table: "ChangeHistoryEntry");
        }
    }
}
