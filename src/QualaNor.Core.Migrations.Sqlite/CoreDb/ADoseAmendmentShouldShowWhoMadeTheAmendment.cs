/*
 * Adds two nullable user references, IssuedById and ReturnedById, to issuereturn_Records for
 * SQLite, each with its own index and a foreign key to Users.ID. Up also drops the existing UserId
 * foreign key first and re-creates it at the end with the same Restrict rule. Down undoes the new
 * columns in reverse dependency order and restores the UserId key the same way.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260703022010_ADoseAmendmentShouldShowWhoMadeTheAmendment")]
    public partial class ADoseAmendmentShouldShowWhoMadeTheAmendment : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The UserId key is dropped before any schema change and only re-added as the last
            // step, so it is absent while the new columns and keys are built.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Users_UserId",
                table: "issuereturn_Records");

            // Nullable with no default, so every row that already exists gets NULL here and keeps
            // passing the new foreign key. The ID is stored as a byte array, matching the BLOB
            // type.
            migrationBuilder.AddColumn<byte[]>(
                name: "IssuedById",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "ReturnedById",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true);

            // Each new reference column gets its own index, which speeds up lookups of records by
            // the user who issued or returned them.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_IssuedById",
                table: "issuereturn_Records",
                column: "IssuedById");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_ReturnedById",
                table: "issuereturn_Records",
                column: "ReturnedById");

            // Restrict means a user referenced in either column cannot be deleted while such a
            // record remains.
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

            // This re-creates the key dropped at the start of Up, on the same column and with the
            // same Restrict rule.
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
            // The foreign keys are dropped before their indexes and columns, since they depend on
            // those columns.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Users_IssuedById",
                table: "issuereturn_Records");

            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Users_ReturnedById",
                table: "issuereturn_Records");

            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Records_Users_UserId",
                table: "issuereturn_Records");

            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_IssuedById",
                table: "issuereturn_Records");

            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_ReturnedById",
                table: "issuereturn_Records");

            // Removing these columns discards every stored issuer and returner value, and a later
            // Up cannot bring them back.
            migrationBuilder.DropColumn(
                name: "IssuedById",
                table: "issuereturn_Records");

            migrationBuilder.DropColumn(
                name: "ReturnedById",
                table: "issuereturn_Records");

            // Restores the UserId key, which Down dropped along with the two new keys.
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
