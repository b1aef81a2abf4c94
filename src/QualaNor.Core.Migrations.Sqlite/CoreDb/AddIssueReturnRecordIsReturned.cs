/*
 * Adds a non-null IsReturned flag to issuereturn_Records, backfills it from DateReturned, and
 * indexes it with DomainId, IsDeleted and both dates; Down reverses this, dropping the index
 * before the column it covers.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20261007121138_AddIssueReturnRecordIsReturned")]
public partial class AddIssueReturnRecordIsReturned : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // SQLite stores bool as INTEGER, and the false default fills existing rows so NOT NULL
        // holds.
        migrationBuilder.AddColumn<bool>(
            name: "IsReturned",
            table: "issuereturn_Records",
            type: "INTEGER",
            nullable: false,
            defaultValue: false);

        // This must run after AddColumn: rows with a return date become 1, and the rest keep 0.
        migrationBuilder.Sql(
            "UPDATE issuereturn_Records SET IsReturned = 1 WHERE DateReturned IS NOT NULL;");

        // The dates sort descending, so the newest returns, then the newest issues, come first
        // within each domain, deleted and returned group.
        migrationBuilder.CreateIndex(
            name: "IX_issuereturn_Records_DomainId_IsDeleted_IsReturned_DateReturned_DateIssued",
            table: "issuereturn_Records",
            columns: [
                "DomainId",
                "IsDeleted",
                "IsReturned",
                "DateReturned",
                "DateIssued"
            ],
            descending: [
                false,
                false,
                false,
                true,
                true
            ]);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropIndex(
            name: "IX_issuereturn_Records_DomainId_IsDeleted_IsReturned_DateReturned_DateIssued",
            table: "issuereturn_Records");

        migrationBuilder.DropColumn(
            name: "IsReturned",
            table: "issuereturn_Records");
    }
}
