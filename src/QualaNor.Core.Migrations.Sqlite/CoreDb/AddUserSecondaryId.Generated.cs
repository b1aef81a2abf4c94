/*
 * Adds a nullable SecondaryId text column to Users, so existing rows get NULL. Down drops the
 * column again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddUserSecondaryId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "SecondaryId",
                table: "Users",
                type: "TEXT",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removing the column loses any values written to it. Re-applying Up brings the column
            // back empty.
            migrationBuilder.DropColumn(
                name: "SecondaryId",
                table: "Users");
        }
    }
}
