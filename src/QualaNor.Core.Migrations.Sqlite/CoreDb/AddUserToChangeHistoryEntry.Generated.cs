/*
 * Links ChangeHistory rows to a user and assets to a nuclide. Each of the two tables gets a
 * nullable BLOB column, an index on that column, and a Restrict foreign key, to Users and Nuclides
 * respectively. Down drops both foreign keys, then both indexes, then both columns, because the
 * constraints and indexes depend on the columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddUserToChangeHistoryEntry : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so change-history entries written before this migration keep NULL and
            // still satisfy the new foreign key.
            migrationBuilder.AddColumn<byte[]>(
                name: "UserId",
                table: "ChangeHistory",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "NuclideId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            // The index speeds lookups of a user's history entries. It also speeds the check
            // SQLite makes on the child table when a Users row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_ChangeHistory_UserId",
                table: "ChangeHistory",
                column: "UserId");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_NuclideId",
                table: "Assets",
                column: "NuclideId");

            // Restrict refuses to delete a Nuclides row while any asset still references it.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Nuclides_NuclideId",
                table: "Assets",
                column: "NuclideId",
                principalTable: "Nuclides",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // The same rule applies to Users: a user cannot be deleted while change-history
            // entries point at them.
            migrationBuilder.AddForeignKey(
                name: "FK_ChangeHistory_Users_UserId",
                table: "ChangeHistory",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Nuclides_NuclideId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_ChangeHistory_Users_UserId",
                table: "ChangeHistory");

            migrationBuilder.DropIndex(
                name: "IX_ChangeHistory_UserId",
                table: "ChangeHistory");

            migrationBuilder.DropIndex(
                name: "IX_Assets_NuclideId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "UserId",
                table: "ChangeHistory");

            migrationBuilder.DropColumn(
                name: "NuclideId",
                table: "Assets");
        }
    }
}
