/*
 * Converts each DoseLimits.PeriodStartTime text value in SQLite between a date-time-with-offset
 * form and a time-of-day form: Up keeps only the clock part, and Down rebuilds a full value around
 * it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20221111135145_PeriodStartTimeToTimeOnly")]
    public partial class PeriodStartTimeToTimeOnly : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite substr is 1-based, so characters 12 to 19 are the HH:mm:ss after the date and
            // space; for example, '08:30:00' is kept and becomes '08:30:00.0000000'.
            migrationBuilder.Sql("UPDATE DoseLimits SET PeriodStartTime = substr(PeriodStartTime, 12, 8) || '.0000000'");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // In SQLite, start 0 with length 9 yields only 8 characters, so the fraction is
            // dropped and '08:30:00.0000000' becomes '08:30:00'. Every row gets the same constant
            // date prefix and a '+00:00' offset.
            migrationBuilder.Sql("UPDATE DoseLimits SET PeriodStartTime = '2022-11-11 ' || substr(PeriodStartTime, 0, 9) || '+00:00'");
        }
    }
}
