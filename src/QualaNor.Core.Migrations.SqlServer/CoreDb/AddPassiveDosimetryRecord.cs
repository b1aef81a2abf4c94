/*
 * Provides the rollback step of an Entity Framework Core migration for CoreDbContext, removing the
 * PassiveDosimetryRecords table when the database is migrated back below this migration.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260428135156_AddPassiveDosimetryRecord")]
    public partial class AddPassiveDosimetryRecord : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also deletes all of its stored rows, so rolling back loses that
            // data.
            migrationBuilder.DropTable(
                name: "PassiveDosimetryRecords");
        }
    }
}
