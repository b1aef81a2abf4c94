/*
 * Rolls back the AddReportDefinitions migration on the SQL Server core database by dropping the
 * ReportDefinitions table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20220727102446_AddReportDefinitions")]
    public partial class AddReportDefinitions : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table deletes every stored row, so rolling back past this migration
            // loses all report definitions.
            migrationBuilder.DropTable(
                name: "ReportDefinitions");
        }
    }
}
