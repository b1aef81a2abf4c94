/*
 * Undoes the migration by dropping the MenuItems table, then the NavBarConfigurations table.
 */
#pragma warning disable CA1861

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddNavBarConfiguration : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Down(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Dropping a table also deletes all of its rows, and this method saves none of them
            // first.
            migrationBuilder.DropTable(
                name: "MenuItems");

            migrationBuilder.DropTable(
                name: "NavBarConfigurations");
        }
    }
}
