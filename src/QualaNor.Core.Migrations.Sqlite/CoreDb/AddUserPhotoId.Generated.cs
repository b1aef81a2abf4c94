/*
 * Gives Users an optional PhotoId that references a row in Files and indexes the new column. Down
 * removes the constraint, then the index, then the column.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddUserPhotoId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so every existing user starts with NULL, which satisfies the foreign key
            // without any data.
            migrationBuilder.AddColumn<byte[]>(
                name: "PhotoId",
                table: "Users",
                type: "BLOB",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Users_PhotoId",
                table: "Users",
                column: "PhotoId");

            // Restrict blocks deleting a Files row while a user still points at it.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_Files_PhotoId",
                table: "Users",
                column: "PhotoId",
                principalTable: "Files",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key and the index both depend on PhotoId, so they are removed before the
            // column.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_Files_PhotoId",
                table: "Users");

            migrationBuilder.DropIndex(
                name: "IX_Users_PhotoId",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "PhotoId",
                table: "Users");
        }
    }
}
