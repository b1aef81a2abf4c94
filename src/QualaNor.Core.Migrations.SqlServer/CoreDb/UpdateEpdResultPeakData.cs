using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20260220165440_UpdateEpdResultPeakData")]
public partial class UpdateEpdResultPeakData : Migration
{
    /// <summary>
    /// Copies existing peak values into the EpdResult columns for EpdResult rows only.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Only rows whose target column is still NULL are filled, so rerunning the update never
        // overwrites a value already set, and rows lacking a source value stay NULL.
        migrationBuilder.Sql(@"UPDATE SensorResults
                SET EpdResult_Hp10PeakRate = Hp10PeakRate
                WHERE SensorResultType = 'EpdResult'
                AND Hp10PeakRate IS NOT NULL
                AND EpdResult_Hp10PeakRate IS NULL");

        // Time is copied in a separate statement, so a row can receive a rate without a time.
        migrationBuilder.Sql(@"UPDATE SensorResults
                SET EpdResult_Hp10PeakTime = Hp10PeakTime
                WHERE SensorResultType = 'EpdResult'
                AND Hp10PeakTime IS NOT NULL
                AND EpdResult_Hp10PeakTime IS NULL");
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // This is a one-way data migration.
        // The copied values in the new columns cannot be easily reverted
        // without losing track of which values were copied.
    }
}
