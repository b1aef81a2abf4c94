/*
 * Replaces the single-column AssetId index on issuereturn_Records with a composite index on
 * AssetId, DateIssued and DateReturned, and Down reverses the swap. Up and Down each drop one
 * index and then create the other.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20240131140630_AddIssueReturnRecordIndexes")]
    public partial class AddIssueReturnRecordIndexes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The new index leads with AssetId, so queries filtering by asset alone can still use
            // it.
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_AssetId",
                table: "issuereturn_Records");

            // Column order matters: AssetId first, then the two dates.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_AssetId_DateIssued_DateReturned",
                table: "issuereturn_Records",
                columns: new[] { "AssetId", "DateIssued", "DateReturned" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_AssetId_DateIssued_DateReturned",
                table: "issuereturn_Records");

            // Recreated under its earlier name so the schema matches its state before Up.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_AssetId",
                table: "issuereturn_Records",
                column: "AssetId");
        }
    }
}
