/*
 * An EF Core migration that deletes stored data-grid data without changing the schema; Down is
 * empty, so reverting it does not bring the rows back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260211110133_DropDataGridData")]
    public partial class DropDataGridData : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only view settings whose type is 'DataGridViewSettings' are removed; other kinds
            // stay.
            migrationBuilder.Sql("DELETE FROM ViewSettings WHERE ViewSettingType = 'DataGridViewSettings';");

            // With no WHERE clause this clears every row, but the table stays.
            migrationBuilder.Sql("DELETE FROM [DataGridConfigurations];");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}
