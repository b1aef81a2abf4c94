/*
 * Reverts this migration on the core database by dropping its two tables in a fixed order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20250117125427_AddTelemetrySessions")]
    public partial class AddTelemetrySessions : Migration
    {
        /// <summary>
        /// Runs when the database is rolled back past this migration, and the dropped tables lose
        /// all their rows.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "AssetTelemetrySessionRelationships");

            // TelemetrySessions is dropped only after the asset-to-session relationship table.
            migrationBuilder.DropTable(
                name: "TelemetrySessions");
        }
    }
}
