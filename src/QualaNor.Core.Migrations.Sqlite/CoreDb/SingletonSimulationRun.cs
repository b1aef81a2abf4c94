/*
 * Limits the SimulationRuns table to at most one row: Up adds a Singleton column fixed at 1, makes
 * it unique and checks that it equals 1, and Down removes the index, constraint and column in
 * reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20251020195929_SingletonSimulationRun")]
public partial class SingletonSimulationRun : Migration {
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder) {
        // Every existing row receives the default 1, so if the table already holds two or more
        // rows, the unique index below cannot be created.
        migrationBuilder.AddColumn<int>(
            name: "Singleton",
            table: "SimulationRuns",
            type: "INTEGER",
            nullable: false,
            defaultValue: 1
        );

        migrationBuilder.CreateIndex(
            name: "IX_SimulationRuns_Singleton",
            table: "SimulationRuns",
            column: "Singleton",
            unique: true
        );

        migrationBuilder.AddCheckConstraint(
            name: "CK_SimulationRun_Singleton_One",
            table: "SimulationRuns",
            sql: "Singleton = 1"
        );
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder) {
        // The index and the check both reference Singleton, so they are dropped before the column.
        migrationBuilder.DropIndex(
            name: "IX_SimulationRuns_Singleton",
            table: "SimulationRuns"
        );

        migrationBuilder.DropCheckConstraint(
            name: "CK_SimulationRun_Singleton_One",
            table: "SimulationRuns"
        );

        migrationBuilder.DropColumn(
            name: "Singleton",
            table: "SimulationRuns"
        );
    }
}
