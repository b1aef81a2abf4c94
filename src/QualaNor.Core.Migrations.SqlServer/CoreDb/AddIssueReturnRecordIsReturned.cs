/*
 * Adds a non-nullable IsReturned flag to issuereturn_Records, fills it from DateReturned, and
 * indexes it alongside related columns. Down undoes these steps in reverse order.
 */
#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20261007121208_AddIssueReturnRecordIsReturned")]
    public partial class AddIssueReturnRecordIsReturned : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default gives existing rows a value, which the non-nullable column
            // requires.
            migrationBuilder.AddColumn<bool>(
                name: "IsReturned",
                table: "issuereturn_Records",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This must run after AddColumn. Rows with a DateReturned become true, and rows where
            // it is null keep false.
            migrationBuilder.Sql(
                "UPDATE issuereturn_Records SET IsReturned = 1 WHERE DateReturned IS NOT NULL;");

            // Within each DomainId, IsDeleted and IsReturned group, the index orders the newest
            // DateReturned first, then the newest DateIssued.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_DomainId_IsDeleted_IsReturned_DateReturned_DateIssued",
                table: "issuereturn_Records",
                columns: new[] { "DomainId", "IsDeleted", "IsReturned", "DateReturned", "DateIssued" },
                descending: new[] { false, false, false, true, true });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index includes IsReturned, so SQL Server requires dropping it before the column.
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_DomainId_IsDeleted_IsReturned_DateReturned_DateIssued",
                table: "issuereturn_Records");

            // The flag values are discarded, but DateReturned still holds the data they were
            // derived from.
            migrationBuilder.DropColumn(
                name: "IsReturned",
                table: "issuereturn_Records");
        }
    }
}
