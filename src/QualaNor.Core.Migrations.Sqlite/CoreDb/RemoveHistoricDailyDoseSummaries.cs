/*
 * An EF Core migration for the SQLite core database that deletes non-deleted DosePeriodSummaries
 * rows with PeriodType 1, keeping only the newest such row per user. Down is empty, so rolling
 * back leaves the deleted rows gone.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260914102329_RemoveHistoricDailyDoseSummaries")]
    public partial class RemoveHistoricDailyDoseSummaries : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ROW_NUMBER gives rank 1 to exactly one row per UserId. For example, two rows with
            // the same newest PeriodStartDate are split by the later DateModified, then
            // DateCreated, then the higher ID. Rows with IsDeleted other than 0 are neither ranked
            // nor deleted. Passing false keeps the transaction, so the DELETE runs inside the
            // migration's transaction.
            migrationBuilder.Sql(
                """
                DELETE FROM DosePeriodSummaries
                WHERE
                    PeriodType = 1
                    AND IsDeleted = 0
                    AND ID NOT IN
                    (
                        SELECT ID
                        FROM
                        (
                            SELECT
                                ID,
                                ROW_NUMBER() OVER (
                                    PARTITION BY UserId
                                    ORDER BY PeriodStartDate DESC, DateModified DESC, DateCreated DESC, ID DESC
                                ) AS rn
                            FROM DosePeriodSummaries
                            WHERE PeriodType = 1 AND IsDeleted = 0
                        )
                        WHERE rn = 1
                    );
            """, false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
