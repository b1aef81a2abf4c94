/*
 * Entity Framework Core migration that adds a nullable text Reason column to the
 * issuereturn_Records table in SQLite, and removes it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddIssueReturnRecordReason : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing rows simply get NULL and no default value
            // is needed.
            migrationBuilder.AddColumn<string>(
                name: "Reason",
                table: "issuereturn_Records",
                type: "TEXT",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every Reason value already stored.
            migrationBuilder.DropColumn(
                name: "Reason",
                table: "issuereturn_Records");
        }
    }
}
