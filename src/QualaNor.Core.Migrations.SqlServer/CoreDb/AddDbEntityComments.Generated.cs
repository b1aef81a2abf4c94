/*
 * Creates the Comments table and indexes the columns that tie a comment to an asset, a commenter,
 * a routine test result or a user, plus DateSyncModified. Up and Down are exact opposites: Up
 * builds the table and its indexes, and Down removes both along with every comment. No foreign
 * keys are declared here, so the Guid columns hold ids the database does not check against other
 * tables.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddDbEntityComments : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // CommenterId is the only non-null link column. AssetId, RoutineTestResultId and
            // UserId may be NULL, so a comment can exist without any of them. Content is
            // nvarchar(max) with no length limit. IsPinned and IsDeleted are non-null bits with no
            // default, so every insert has to supply them. The date columns default to
            // DateTimeOffset.MinValue when they are left out.
            migrationBuilder.CreateTable(
                name: "Comments",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AssetId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    CommenterId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Content = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsPinned = table.Column<bool>(type: "bit", nullable: false),
                    RoutineTestResultId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // ID alone forms the primary key. Other tables can point their foreign keys at
                    // this column.
                    table.PrimaryKey("PK_Comments", x => x.ID);
                });

            // These are single-column, non-unique indexes. Many comments can share an AssetId, and
            // rows with NULL in an indexed column are still indexed.
            migrationBuilder.CreateIndex(
                name: "IX_Comments_AssetId",
                table: "Comments",
                column: "AssetId");

            migrationBuilder.CreateIndex(
                name: "IX_Comments_CommenterId",
                table: "Comments",
                column: "CommenterId");

            // Supports range filters and ordering on DateSyncModified, for example every row
            // changed after a given moment.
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
            // Dropping the table removes all five indexes. If another table's foreign key still
            // references Comments, this fails until that table is dropped first.
            migrationBuilder.DropTable(
                name: "Comments");
        }
    }
}
