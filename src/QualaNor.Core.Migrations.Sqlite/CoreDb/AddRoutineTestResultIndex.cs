/*
 * Adds a single index on the Timestamp column of RoutineTestResults when applied, and drops it on
 * rollback. EF Core ties this migration to CoreDbContext and orders it among the others by its
 * migration id.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadioactiveSource;
namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120007_AddRoutineTestResultIndex")]
    public partial class AddRoutineTestResultIndex : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The index is non-unique, since CreateIndex defaults to that.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestResults_Timestamp",
                table: "RoutineTestResults",
                column: "Timestamp");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The name must match the one created in Up, or rollback would target an index that
            // doesn't exist and fail.
            migrationBuilder.DropIndex(
                name: "IX_RoutineTestResults_Timestamp",
                table: "RoutineTestResults");
        }
    }
}
