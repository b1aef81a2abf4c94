/*
 * Adds a required bit column, IsCalibrationDependant, to AssetTypes on Up and drops it on Down.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddIsCalibrationDependant : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is NOT NULL, existing AssetTypes rows receive the false default
            // when the column is added.
            migrationBuilder.AddColumn<bool>(
                name: "IsCalibrationDependant",
                table: "AssetTypes",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IsCalibrationDependant",
                table: "AssetTypes");
        }
    }
}
