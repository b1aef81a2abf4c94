/*
 * Adds a nullable Code text column and a DateSyncModified index to issuereturn_Zones. Down drops
 * the index first and then the column.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddZoneCode : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing zones get NULL, and no uniqueness is enforced on Code.
            migrationBuilder.AddColumn<string>(
                name: "Code",
                table: "issuereturn_Zones",
                type: "TEXT",
                nullable: true);

            // The index is named after its table and column so that the name stays unique in the
            // database.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Zones_DateSyncModified",
                table: "issuereturn_Zones",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Zones_DateSyncModified",
                table: "issuereturn_Zones");

            // Dropping Code discards any codes stored in it.
            migrationBuilder.DropColumn(
                name: "Code",
                table: "issuereturn_Zones");
        }
    }
}
