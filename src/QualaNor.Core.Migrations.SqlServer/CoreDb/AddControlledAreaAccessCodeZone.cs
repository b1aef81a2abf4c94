/*
 * Adds a nullable tinyint column named ControlledAreaAccessCode to the issuereturn_Zones table
 * when applied, and removes it again when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250430110336_AddControlledAreaAccessCodeZone")]
    public partial class AddControlledAreaAccessCodeZone : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing zone rows receive NULL and no default value
            // is needed; byte maps to tinyint, limiting values to 0–255.
            migrationBuilder.AddColumn<byte>(
                name: "ControlledAreaAccessCode",
                table: "issuereturn_Zones",
                type: "tinyint",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Undoes Up exactly, and any access codes stored in the column are lost on rollback.
            migrationBuilder.DropColumn(
                name: "ControlledAreaAccessCode",
                table: "issuereturn_Zones");
        }
    }
}
