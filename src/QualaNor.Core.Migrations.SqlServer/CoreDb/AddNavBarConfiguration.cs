/*
 * Reverts an Entity Framework Core migration by dropping the MenuItems and NavBarConfigurations
 * tables, in that order.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddNavBarConfiguration : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // MenuItems goes first, so any foreign key it holds to NavBarConfigurations is gone
            // before that table is dropped.
            migrationBuilder.DropTable(
                name: "MenuItems");

            migrationBuilder.DropTable(
                name: "NavBarConfigurations");
        }
    }
}
