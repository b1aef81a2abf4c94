/*
 * Adds a non-null IsIssueSupported flag to issuereturn_Zones that starts true for every existing
 * zone. Down drops the flag.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddZoneIsIssueSupported : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Stored as INTEGER. The default true puts 1 in every existing row, so every existing
            // zone reads as supported until changed.
            migrationBuilder.AddColumn<bool>(
                name: "IsIssueSupported",
                table: "issuereturn_Zones",
                type: "INTEGER",
                nullable: false,
                defaultValue: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IsIssueSupported",
                table: "issuereturn_Zones");
        }
    }
}
