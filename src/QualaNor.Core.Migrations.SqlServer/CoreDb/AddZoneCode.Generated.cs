/*
 * Adds a nullable Code text column to issuereturn_Zones, and Down drops it again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddZoneCode : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable with no default, so existing zones hold NULL. SQL Server does
            // not accept an nvarchar(max) column as an index key.
            migrationBuilder.AddColumn<string>(
                name: "Code",
                table: "issuereturn_Zones",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any codes stored in the column are lost when this runs.
            migrationBuilder.DropColumn(
                name: "Code",
                table: "issuereturn_Zones");
        }
    }
}
