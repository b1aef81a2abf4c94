/*
 * Adds a non-nullable boolean IsIssuedState column to AssetStates through an Entity Framework Core
 * migration, and Down removes it again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(global::QualaNor.Core.Database.CoreDbContext))]
    [Migration("20230306143234_AddAssetStateIsIssuedState")]
    public partial class AddAssetStateIsIssuedState : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default fills every existing row, which a non-nullable bit column needs
            // when the table already holds data.
            migrationBuilder.AddColumn<bool>(
                name: "IsIssuedState",
                table: "AssetStates",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any flags stored in it.
            migrationBuilder.DropColumn(
                name: "IsIssuedState",
                table: "AssetStates");
        }
    }
}
