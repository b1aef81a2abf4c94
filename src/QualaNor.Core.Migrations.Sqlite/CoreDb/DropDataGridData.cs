/*
 * Migration for the SQLite core database that deletes saved data-grid view settings and every
 * data-grid configuration row; Down is empty, so rolling back leaves the deleted rows gone.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20260211110029_DropDataGridData")]
public partial class DropDataGridData : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Only rows tagged 'DataGridViewSettings' are removed, so other view setting types stay.
        migrationBuilder.Sql("DELETE FROM ViewSettings WHERE ViewSettingType = 'DataGridViewSettings';");
        // With no WHERE clause, all rows are removed, but the table itself is kept.
        migrationBuilder.Sql("DELETE FROM DataGridConfigurations;");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
    }
}
