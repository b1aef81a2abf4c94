/*
 * Adds a required integer LogoSize and an optional text Watermark column to the
 * ReportSensorPresets table in SQLite, then sets LogoSize to 20 on every existing row.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220907083715_UpdateReportDefinition")]
    public partial class UpdateReportDefinition : Migration
    {
        #region protected methods

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            const string table = "ReportSensorPresets";

            // The default of 0 lets SQLite add a NOT NULL column to existing rows; the UPDATE
            // below, which has no WHERE clause, then sets every row to 20.
            migrationBuilder.AddColumn<int>(
                name: "LogoSize",
                table: table,
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<string>(
                name: "Watermark",
                table: table,
                type: "TEXT",
                nullable: true);

            // Seed the old data with values
            migrationBuilder.Sql($"UPDATE {table}" +
                $" SET LogoSize = '20'");
        }

        /// <summary>
        /// Rolling back runs no operations, so both columns and their values stay in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }

        #endregion
    }
}
