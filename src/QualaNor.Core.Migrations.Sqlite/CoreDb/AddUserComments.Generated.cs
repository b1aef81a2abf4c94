/*
 * Adds a nullable Comment text column to UserMedicals and puts foreign keys on four ID columns of
 * the existing Comments table, pointing at Assets, at RoutineTestResults and twice at Users. EF
 * Core runs Up when the migration is applied and Down when it is reverted. Down drops the same
 * four constraints by name and then removes the column, which returns the schema to its earlier
 * shape.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddUserComments : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in UserMedicals get NULL and no default value is needed.
            migrationBuilder.AddColumn<string>(
                name: "Comment",
                table: "UserMedicals",
                type: "TEXT",
                nullable: true);

            // Restrict makes the database refuse to delete an Asset while any comment still points
            // at it.
            migrationBuilder.AddForeignKey(
                name: "FK_Comments_Assets_AssetId",
                table: "Comments",
                column: "AssetId",
                principalTable: "Assets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Comments_RoutineTestResults_RoutineTestResultId",
                table: "Comments",
                column: "RoutineTestResultId",
                principalTable: "RoutineTestResults",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // No onDelete is given here, so the builder's default of NoAction applies. CommenterId
            // and UserId both reference Users.ID as two separate relationships.
            migrationBuilder.AddForeignKey(
                name: "FK_Comments_Users_CommenterId",
                table: "Comments",
                column: "CommenterId",
                principalTable: "Users",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_Comments_Users_UserId",
                table: "Comments",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Constraints are dropped by the names Up gave them, so renaming one in Up without
            // changing it here would make Down fail.
            migrationBuilder.DropForeignKey(
                name: "FK_Comments_Assets_AssetId",
                table: "Comments");

            migrationBuilder.DropForeignKey(
                name: "FK_Comments_RoutineTestResults_RoutineTestResultId",
                table: "Comments");

            migrationBuilder.DropForeignKey(
                name: "FK_Comments_Users_CommenterId",
                table: "Comments");

            migrationBuilder.DropForeignKey(
                name: "FK_Comments_Users_UserId",
                table: "Comments");

            migrationBuilder.DropColumn(
                name: "Comment",
                table: "UserMedicals");
        }
    }
}
