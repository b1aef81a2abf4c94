/*
 * Limits the SimulationRuns table to at most one row by adding a Singleton column that every row
 * must hold as 1, with a unique index over it. Down removes the index and check constraint before
 * their column.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251020195707_SingletonSimulationRun")]
    public partial class SingletonSimulationRun : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows all receive the default 1, so the unique index below can only be built
            // if the table holds at most one row.
            migrationBuilder.AddColumn<int>(
                name: "Singleton",
                table: "SimulationRuns",
                type: "int",
                nullable: false,
                defaultValue: 1);

            migrationBuilder.CreateIndex(
                name: "IX_SimulationRuns_Singleton",
                table: "SimulationRuns",
                column: "Singleton",
                unique: true);

            // Pins every value to 1, so with the unique index any second row would repeat 1 and be
            // rejected.
            migrationBuilder.AddCheckConstraint(
                name: "CK_SimulationRun_Singleton_One",
                table: "SimulationRuns",
                sql: "[Singleton] = 1");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_SimulationRuns_Singleton",
                table: "SimulationRuns");

            migrationBuilder.DropCheckConstraint(
                name: "CK_SimulationRun_Singleton_One",
                table: "SimulationRuns");

            // Dropped last because SQL Server will not drop a column that an index or check
            // constraint still references.
            migrationBuilder.DropColumn(
                name: "Singleton",
                table: "SimulationRuns");
        }
    }
}
