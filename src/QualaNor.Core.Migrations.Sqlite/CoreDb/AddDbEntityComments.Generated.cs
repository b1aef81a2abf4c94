/*
 * Adds the Comments table, whose rows hold a required commenter, optional references to an asset,
 * a routine test result or a user, text content, a pinned flag, and the same soft-delete and
 * sync-tracking columns used by the other tables. Up creates the table and then one index per
 * lookup column. Down drops only the table, because SQLite removes a table's indexes along with
 * it.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddDbEntityComments : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // No foreign keys are declared, so the database does not check AssetId, CommenterId,
            // RoutineTestResultId or UserId against any other table; they are plain BLOB values.
            // The four non-null date columns default to the minimum date string, which a row gets
            // when an insert leaves them out. DateDeleted stays null until it is set.
            migrationBuilder.CreateTable(
                name: "Comments",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_Comments"),
                    AssetId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    CommenterId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Content = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsPinned = table.Column<bool>(type: "INTEGER", nullable: false),
                    RoutineTestResultId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    UserId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                });

            // Each of the following indexes covers a single column used to find comments by the
            // row they point to.
            migrationBuilder.CreateIndex(
                name: "IX_Comments_AssetId",
                table: "Comments",
                column: "AssetId");

            migrationBuilder.CreateIndex(
                name: "IX_Comments_CommenterId",
                table: "Comments",
                column: "CommenterId");

            // This is the same DateSyncModified index the other synced tables get, so rows changed
            // after a given sync point can be found without scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_Comments_DateSyncModified",
                table: "Comments",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Comments_RoutineTestResultId",
                table: "Comments",
                column: "RoutineTestResultId");

            migrationBuilder.CreateIndex(
                name: "IX_Comments_UserId",
                table: "Comments",
                column: "UserId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes the five indexes created in Up, so they need no
            // separate DropIndex calls.
            migrationBuilder.DropTable(
                name: "Comments");
        }
    }
}
