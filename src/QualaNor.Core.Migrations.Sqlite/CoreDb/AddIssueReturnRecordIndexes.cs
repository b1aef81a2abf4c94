/*
 * Swaps the single-column AssetId index on issuereturn_Records for a composite index on AssetId,
 * DateIssued and DateReturned, and Down reverses the swap.
 */
#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20240130143555_AddIssueReturnRecordIndexes")]
    public partial class AddIssueReturnRecordIndexes : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        protected override void Up(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // The single-column index can go because the new index leads with AssetId, so it can
            // still serve lookups by AssetId alone.
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_AssetId",
                table: "issuereturn_Records");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_AssetId_DateIssued_DateReturned",
                table: "issuereturn_Records",
                columns: new[] { "AssetId", "DateIssued", "DateReturned" });
        }

        protected override void Down(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Undoes Up in reverse order, dropping the composite index before recreating the
            // AssetId-only index.
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_AssetId_DateIssued_DateReturned",
                table: "issuereturn_Records");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_AssetId",
                table: "issuereturn_Records",
                column: "AssetId");
        }
    }
}
