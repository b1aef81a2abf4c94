/*
 * EF Core migration that turns the SQLite ProcessingRuns table into a single-row table: Up deletes
 * all but the newest row, then adds a unique index that rejects any second row; Down is empty.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251020195929_SingletonSimulationRun")]
    public partial class SingletonSimulationRun : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Must run before the index is created, because existing duplicates would make the
            // unique index fail; an empty table is left unchanged.
            migrationBuilder.Sql("""
DELETE FROM ProcessingRuns
WHERE RowId NOT IN (
    SELECT RowId FROM ProcessingRuns
    ORDER BY CreatedAt DESC
    LIMIT 1
);
""");
            
            // Indexing the constant expression (1) gives every row the same key, so only one row
            // can exist.
            migrationBuilder.Sql("""
CREATE UNIQUE INDEX IF NOT EXISTS IX_ProcessingRuns_SingleRow 
ON ProcessingRuns((1));
""");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
