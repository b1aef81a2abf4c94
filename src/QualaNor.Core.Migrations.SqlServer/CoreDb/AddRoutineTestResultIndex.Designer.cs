using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20230117120007_AddRoutineTestResultIndex")]
public partial class AddRoutineTestResultIndex : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.CreateIndex(
            name: "IX_RoutineTestResults_Timestamp",
            table: "RoutineTestResults",
            column: "Timestamp");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropIndex(
            name: "IX_RoutineTestResults_Timestamp",
            table: "RoutineTestResults");
    }
}
