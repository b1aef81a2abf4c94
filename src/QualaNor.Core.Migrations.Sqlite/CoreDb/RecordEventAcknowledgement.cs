/*
 * EF Core migration for SQLite that adds two nullable columns to the Events table when applied,
 * and drops the same two columns when rolled back.
 */
#nullable disable
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260929190000_RecordEventAcknowledgement")]
    public partial class RecordEventAcknowledgement : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing Events rows need no default value; the user id is stored as
            // raw bytes.
            migrationBuilder.AddColumn<byte[]>(
                name: "AcknowledgedByUserId",
                table: "Events",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DateAcknowledged",
                table: "Events",
                type: "TEXT",
                nullable: true);
        }

        /// <summary>
        /// Reverses Up, and any stored acknowledgement values are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "AcknowledgedByUserId",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "DateAcknowledged",
                table: "Events");
        }
    }
}
