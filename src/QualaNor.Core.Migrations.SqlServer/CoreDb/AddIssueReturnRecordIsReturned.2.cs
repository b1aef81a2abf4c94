/*
 * Adds a non-nullable IsReturned flag to IssueReturnRecords, then sets it from existing line
 * records.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20261007121208_AddIssueReturnRecordIsReturned")]
    /// <inheritdoc />
    public partial class AddIssueReturnRecordIsReturned : Migration
    {

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default gives existing rows a value, because the column is non-nullable.
            migrationBuilder.AddColumn<bool>(
                name: "IsReturned",
                table: "IssueReturnRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This must run after AddColumn so the column exists. A record with any line record,
            // say two, becomes 1; a record with none keeps 0.
            migrationBuilder.Sql(
                """
                UPDATE r
                SET IsReturned = 1
                FROM [dna].[IssueReturnRecords] r
                WHERE EXISTS (
                    SELECT 1 FROM [dna].[IssueReturnLineRecords] l WHERE l.ReturnRecordId = r.Id);
                """);
        }
    }
}
