/*
 * Rolls back this Entity Framework Core migration for the core database context by removing the
 * DosePeriodSummaries table.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable enable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260427080538_AddDoseSummaries")]
    public partial class AddDoseSummaries : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also discards every row stored in it, so rolling back loses that
            // data.
            migrationBuilder.DropTable(
                name: "DosePeriodSummaries");
        }
    }
}
