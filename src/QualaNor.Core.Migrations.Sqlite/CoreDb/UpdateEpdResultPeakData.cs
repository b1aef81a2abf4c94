using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260220163909_UpdateEpdResultPeakData")]
    public partial class UpdateEpdResultPeakData : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // One-time update: Set EpdResult native properties from legacy mapping properties
            // for results that don't already have native properties set

            migrationBuilder.Sql(
                @"UPDATE SensorResults
                SET EpdResult_Hp10PeakRate = Hp10PeakRate
                WHERE SensorResultType = 'EpdResult'
                AND Hp10PeakRate IS NOT NULL
                AND EpdResult_Hp10PeakRate IS NULL");

            // Rate and time are copied independently, so a row can end up with only one of the two
            // filled if the other native column was already set. Rerunning is harmless: the IS
            // NULL filter skips rows already filled, and rows without a legacy value are left
            // null.
            migrationBuilder.Sql(
                @"UPDATE SensorResults
                SET EpdResult_Hp10PeakTime = Hp10PeakTime
                WHERE SensorResultType = 'EpdResult'
                AND Hp10PeakTime IS NOT NULL
                AND EpdResult_Hp10PeakTime IS NULL");

        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // No-op: Cannot accurately determine which values were set by migration vs user edit
        }
    }
}
