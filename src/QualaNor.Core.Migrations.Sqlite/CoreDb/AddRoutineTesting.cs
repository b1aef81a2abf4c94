/*
 * Rolls back the routine-testing schema by dropping two tables when EF Core migrates the core
 * database below this migration.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20230117120005_AddRoutineTesting")]
    public partial class AddRoutineTesting : Migration
    {

        /// <summary>
        /// Dropping the tables also deletes every stored row in them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Results go first, so any foreign key from results to definitions is removed before
            // its target table is dropped.
            migrationBuilder.DropTable(
                name: "RoutineTestResults");

            migrationBuilder.DropTable(
                name: "RoutineTestDefinitions");
        }
    }
}
