/*
 * Adds a nullable ControlledAreaAccessCode column to the issuereturn_Zones table when applied, and
 * removes it again when rolled back.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(Database.CoreDbContext))]
    [Migration("20250430110243_AddControlledAreaAccessCodeZone")]
    public partial class AddControlledAreaAccessCodeZone : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing zone rows need no value and hold NULL. The byte
            // value is stored as a SQLite INTEGER.
            migrationBuilder.AddColumn<byte>(
                name: "ControlledAreaAccessCode",
                table: "issuereturn_Zones",
                type: "INTEGER",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This exactly reverses Up, and any stored access codes are lost when the column is
            // dropped.
            migrationBuilder.DropColumn(
                name: "ControlledAreaAccessCode",
                table: "issuereturn_Zones");
        }
    }
}
