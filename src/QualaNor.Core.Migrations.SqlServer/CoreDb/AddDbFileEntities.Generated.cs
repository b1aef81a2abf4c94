/*
 * Creates a Files table holding binary content, plus a link table that joins Comments to Files
 * through two restricted foreign keys. Up has to create Files before the link table because the
 * link table's foreign key names Files as its principal. Comments must already exist when this
 * runs. Down drops the tables in the reverse order so that no foreign key is left pointing at a
 * table that is gone. Each table also gets a DateSyncModified index, and the link table gets an
 * index on each foreign key column.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddDbFileEntities : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Content is varbinary(max) and holds the file bytes in the row. Size is a non-null
            // bigint with no default, so every insert has to give it.
            migrationBuilder.CreateTable(
                name: "Files",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Content = table.Column<byte[]>(type: "varbinary(max)", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Discriminator = table.Column<string>(type: "nvarchar(34)", maxLength: 34, nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Size = table.Column<long>(type: "bigint", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // Every column except ID and Discriminator is declared with a type and
                    // nullability only.
                    table.PrimaryKey("PK_Files", x => x.ID);
                });

            // Each row links one comment to one file. The row has its own Guid ID, so nothing in
            // this table stops the same CommentId and FileId pair from appearing twice.
            migrationBuilder.CreateTable(
                name: "DbEntityCommentDbFileEntity",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CommentId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    FileId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The key is the surrogate ID and not the (CommentId, FileId) pair. That is
                    // why the two foreign key columns get separate indexes below.
                    table.PrimaryKey("PK_DbEntityCommentDbFileEntity", x => x.ID);
                    // With Restrict, deleting a Comments row fails while any link row still
                    // references it. Links have to be removed before the comment.
                    table.ForeignKey(
                        name: "FK_DbEntityCommentDbFileEntity_Comments_CommentId",
                        column: x => x.CommentId,
                        principalTable: "Comments",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Files is protected the same way: a file that is still linked to a comment
                    // cannot be deleted until its link rows are gone.
                    table.ForeignKey(
                        name: "FK_DbEntityCommentDbFileEntity_Files_FileId",
                        column: x => x.FileId,
                        principalTable: "Files",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Lets lookups from a comment to its links, and the Restrict checks on delete, use an
            // index seek instead of a table scan.
            migrationBuilder.CreateIndex(
                name: "IX_DbEntityCommentDbFileEntity_CommentId",
                table: "DbEntityCommentDbFileEntity",
                column: "CommentId");

            migrationBuilder.CreateIndex(
                name: "IX_DbEntityCommentDbFileEntity_DateSyncModified",
                table: "DbEntityCommentDbFileEntity",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_DbEntityCommentDbFileEntity_FileId",
                table: "DbEntityCommentDbFileEntity",
                column: "FileId");

            // This index is on Files; the one above is on the link table. Each supports filtering
            // and sorting its own table by DateSyncModified.
            migrationBuilder.CreateIndex(
                name: "IX_Files_DateSyncModified",
                table: "Files",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The link table has to go first, because its foreign key to Files would block
            // dropping Files.
            migrationBuilder.DropTable(
                name: "DbEntityCommentDbFileEntity");

            // Dropping Files also discards every stored file's bytes.
            migrationBuilder.DropTable(
                name: "Files");
        }
    }
}
