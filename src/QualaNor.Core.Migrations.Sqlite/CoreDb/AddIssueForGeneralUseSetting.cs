/*
 * Adds a required boolean column to the DisplaySettings table for the core SQLite database, and
 * removes it again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    ///<inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230712121031_AddIssueForGeneralUseSetting")]
    public partial class AddIssueForGeneralUseSetting : Migration
    {
        ///<inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite has no boolean type, so the flag is stored as INTEGER; existing rows receive
            // the default true, which satisfies the NOT NULL constraint and leaves the setting
            // enabled.
            migrationBuilder.AddColumn<bool>(
                name: "IsIssueForGeneralUseEnabled",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: true);
        }

        ///<inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored values, so reapplying Up resets every row to
            // true.
            migrationBuilder.DropColumn(name: "IsIssueForGeneralUseEnabled", table: "DisplaySettings");
        }
    }
}
