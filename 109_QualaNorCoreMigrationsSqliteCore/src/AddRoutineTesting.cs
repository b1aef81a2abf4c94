using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddRoutineTesting : Migration
    {

        /// <summary>
        /// Rolling back deletes both tables and every row they hold.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Test results are dropped before the test definitions.
            migrationBuilder.DropTable(
                name: "RoutineTestResults");

            migrationBuilder.DropTable(
                name: "RoutineTestDefinitions");
        }
    }
}
