/*
 * Undoes this Entity Framework Core migration for the SQLite core database by dropping the table
 * that holds radioactive source working-life extensions.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddRadioactiveSourceWorkingLifeExtension : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table deletes all of its rows, and this step keeps no copy of them.
            migrationBuilder.DropTable(
                name: "RadioactiveSourceWorkingLifeExtensions");
        }
    }
}
