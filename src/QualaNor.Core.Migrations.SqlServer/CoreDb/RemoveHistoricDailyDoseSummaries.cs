/*
 * Applies an Entity Framework Core migration that permanently removes, for each user, every
 * non-deleted DosePeriodSummaries row with PeriodType 1 except the newest one. Down is empty, so
 * rolling back does not restore the removed rows.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260914102437_RemoveHistoricDailyDoseSummaries")]
    public partial class RemoveHistoricDailyDoseSummaries : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Rows are ranked per UserId by latest PeriodStartDate, with ties broken by
            // DateModified, DateCreated and then ID, so exactly one row per user gets rn 1 and is
            // kept. For example, two rows with the same start date keep the one modified later.
            // Rows that are soft-deleted or have another PeriodType are not ranked and are left
            // alone. The leading semicolon ends any earlier statement, which a WITH clause
            // requires.
            migrationBuilder.Sql(
                @"
                ;WITH RankedDaily AS
                (
                    SELECT
                        dps.ID,
                        ROW_NUMBER() OVER (
                            PARTITION BY dps.UserId
                            ORDER BY dps.PeriodStartDate DESC, dps.DateModified DESC, dps.DateCreated DESC, dps.ID DESC
                        ) AS rn
                    FROM DosePeriodSummaries dps
                    WHERE
                        dps.PeriodType = 1
                        AND dps.IsDeleted = 0
                )
                DELETE dps
                FROM DosePeriodSummaries dps
                INNER JOIN RankedDaily rd
                    ON rd.ID = dps.ID
                WHERE rd.rn > 1;
            ");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
