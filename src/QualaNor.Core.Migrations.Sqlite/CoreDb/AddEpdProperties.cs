/*
 * Extends the EF Core SQLite schema with four nullable REAL columns: one on SensorSettings and
 * three on SensorResults. It then back-fills one of the new SensorResults columns from an existing
 * column using raw SQL. Down drops the same four columns, so values written into them, including
 * the back-filled ones, are lost on rollback.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250430121925_AddEpdProperties")]
    public partial class AddEpdProperties : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows need no default value and start as NULL.
            migrationBuilder.AddColumn<double>(
                name: "Hp07DoseWarningThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Hp07DoseWarning",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Hp07RateOffWarning",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Hp07RateOnWarning",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // Runs after the AddColumn calls because it writes a new column. It copies
            // Hp07RateOffAlarm only into rows whose SensorResultType is 'EpdResult' and whose
            // Hp10RateOffWarning is NULL, leaving every other row NULL.
            migrationBuilder.Sql(@"UPDATE SensorResults Set Hp07RateOffWarning = Hp07RateOffAlarm WHERE SensorResultType = 'EpdResult' AND Hp10RateOffWarning is NULL");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "Hp07DoseWarningThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "Hp07DoseWarning",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Hp07RateOffWarning",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Hp07RateOnWarning",
                table: "SensorResults");
        }
    }
}
