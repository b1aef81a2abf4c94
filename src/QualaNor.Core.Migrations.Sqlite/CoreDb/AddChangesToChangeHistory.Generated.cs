/*
 * Adds two plain, non-unique indexes to the existing ChangeHistory table, on DateSyncModified and
 * on Timestamp. Down removes both, and the table's data is left untouched either way.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddChangesToChangeHistory : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateIndex(
                name: "IX_ChangeHistory_DateSyncModified",
                table: "ChangeHistory",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ChangeHistory_Timestamp",
                table: "ChangeHistory",
                column: "Timestamp");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping an index changes only lookup speed. No rows or columns are affected.
            migrationBuilder.DropIndex(
                name: "IX_ChangeHistory_DateSyncModified",
                table: "ChangeHistory");

            migrationBuilder.DropIndex(
                name: "IX_ChangeHistory_Timestamp",
                table: "ChangeHistory");
        }
    }
}
