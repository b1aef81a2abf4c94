/*
 * Schema migration for the SQLite core database: Up adds a non-null boolean flag to
 * IssueReturnPrompts and a nullable blob and text name to issuereturn_Activities, and Down drops
 * those same three columns to reverse it.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb {
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof (CoreDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20221005094229_AddActivityRwpFile")]
    public partial class AddActivityRwpFile : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        // The false default gives existing rows a value, which a non-null column added to a table
        // with data needs.
        migrationBuilder.AddColumn<bool>(name: "IsRwpFileShown", table: "IssueReturnPrompts", type: "INTEGER", nullable: false, defaultValue: false);
        // Both file columns are nullable, so existing activities are left with no file.
        migrationBuilder.AddColumn<byte[]>(name: "RwpFileContents", table: "issuereturn_Activities", type: "BLOB", nullable: true);
        migrationBuilder.AddColumn<string>(name: "RwpFileName", table: "issuereturn_Activities", type: "TEXT", nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
        migrationBuilder.DropColumn(name: "IsRwpFileShown", table: "IssueReturnPrompts");
        migrationBuilder.DropColumn(name: "RwpFileContents", table: "issuereturn_Activities");
        migrationBuilder.DropColumn(name: "RwpFileName", table: "issuereturn_Activities");
        }
    }
}
