/*
 * Reverts the AddRoutineTesting migration for the core database on SQL Server by dropping its two
 * routine-testing tables, results before definitions.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
[Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
[Microsoft.EntityFrameworkCore.Migrations.Migration("20230117120005_AddRoutineTesting")]
public partial class AddRoutineTesting: Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
      // No schema argument is passed, so the table is dropped from the connection's default
      // schema.
      migrationBuilder.DropTable("RoutineTestResults");
    
      migrationBuilder.DropTable("RoutineTestDefinitions");
    }
}
