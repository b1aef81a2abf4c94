/*
 * Adds a Files table for stored binary content and a link table that joins comments to files. Each
 * link row is its own entity, with an ID and the shared soft-delete and sync columns. Up creates
 * Files before the link table, because the link table's foreign keys point at Files and at
 * Comments, then adds the indexes. One of those indexes is on DbEntityTags, which this migration
 * does not otherwise touch. Down works in reverse dependency order: the link table first, then
 * Files, then the DbEntityTags index.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddDbFileEntities : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Content is a nullable BLOB stored alongside a required Size and an optional Name.
            // Discriminator is required and capped at 34 characters, so every row must carry a
            // value that fits that length.
            migrationBuilder.CreateTable(
                name: "Files",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_Files"),
                    Content = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Discriminator = table.Column<string>(type: "TEXT", maxLength: 34, nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Size = table.Column<long>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                });

            // Each row pairs one required CommentId with one required FileId. The table has its
            // own ID primary key rather than a composite key, and no unique index covers the pair,
            // so the same comment and file can be linked more than once.
            migrationBuilder.CreateTable(
                name: "DbEntityCommentDbFileEntity",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_DbEntityCommentDbFileEntity"),
                    CommentId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    FileId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // When SQLite enforces foreign keys, Restrict rejects deleting a comment while
                    // any link row still refers to it, so the links must be removed first.
                    table.ForeignKey(
                        name: "FK_DbEntityCommentDbFileEntity_Comments_CommentId",
                        column: x => x.CommentId,
                        principalTable: "Comments",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Files follow the same rule: a file that a link row references cannot be
                    // deleted until those link rows are gone.
                    table.ForeignKey(
                        name: "FK_DbEntityCommentDbFileEntity_Files_FileId",
                        column: x => x.FileId,
                        principalTable: "Files",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This index is on DbEntityTags, so that table must already exist when this migration
            // runs. Down drops the index explicitly because it drops no table that would take the
            // index with it.
            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_DateSyncModified",
                table: "DbEntityTags",
                column: "DateSyncModified");

            // The CommentId and FileId indexes let the links for one comment or one file be found
            // without scanning the link table.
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

            // Files gets the same DateSyncModified index as the other synced tables.
            migrationBuilder.CreateIndex(
                name: "IX_Files_DateSyncModified",
                table: "Files",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The link table is dropped first because its foreign keys refer to Files, which is
            // dropped only after nothing points at it. The link table's three indexes go with it.
            migrationBuilder.DropTable(
                name: "DbEntityCommentDbFileEntity");

            // Dropping Files also removes IX_Files_DateSyncModified.
            migrationBuilder.DropTable(
                name: "Files");

            // DbEntityTags itself stays; only the index that Up added to it is removed.
            migrationBuilder.DropIndex(
                name: "IX_DbEntityTags_DateSyncModified",
                table: "DbEntityTags");
        }
    }
}
