/*
 * Adds a nullable SerialEndpoint_Name text column to Endpoints in Up, and Down removes it again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddSerialEndpoints : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing Endpoints rows take NULL and no default is needed.
            migrationBuilder.AddColumn<string>(
                name: "SerialEndpoint_Name",
                table: "Endpoints",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up; any names stored in the column are lost when it is dropped.
            migrationBuilder.DropColumn(
                name: "SerialEndpoint_Name",
                table: "Endpoints");
        }
    }
}
