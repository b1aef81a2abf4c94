/*
 * Creates a SQLite table that holds each user's Hp10 and Hp07 dose totals per period, then fills
 * it from existing data. Up builds the table and two indexes, then runs four INSERTs in a fixed
 * order. The daily and monthly rows are summed from return records joined to their sensor results.
 * The yearly rows are summed from the monthly rows, and the five-year rows from the yearly rows,
 * so each later statement reads rows written by an earlier one. Down drops the table along with
 * every backfilled row.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260427080538_AddDoseSummaries")]
    public partial class AddDoseSummaries : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dates are stored as TEXT, and IDs and sync identifiers as BLOB. The four timestamp
            // columns get a fixed default so rows inserted by raw SQL that omit them still satisfy
            // NOT NULL; the INSERTs below set them explicitly anyway.
            migrationBuilder.CreateTable(
                name: "DosePeriodSummaries",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    UserId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    PeriodType = table.Column<int>(type: "INTEGER", nullable: false),
                    PeriodStartDate = table.Column<DateOnly>(type: "TEXT", nullable: false),
                    Hp10Dose = table.Column<double>(type: "REAL", nullable: false),
                    Hp07Dose = table.Column<double>(type: "REAL", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    SyncId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncVector = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    CreatedById = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DosePeriodSummaries", x => x.ID);
                    // Restrict means deleting a user who still has summary rows is refused rather
                    // than cascading.
                    table.ForeignKey(
                        name: "FK_DosePeriodSummaries_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            migrationBuilder.CreateIndex(
                name: "IX_DosePeriodSummaries_DateSyncModified",
                table: "DosePeriodSummaries",
                column: "DateSyncModified");

            // This index is not unique, so nothing here stops two summaries for the same user,
            // period type and start date; it only speeds lookups in that column order.
            migrationBuilder.CreateIndex(
                name: "IX_DosePeriodSummaries_UserId_PeriodType_PeriodStartDate",
                table: "DosePeriodSummaries",
                columns: new[] { "UserId", "PeriodType", "PeriodStartDate" });

            // Daily backfill covers only returns dated today, one row per user; earlier days get
            // no daily row. The inner join drops records whose result row is missing, and COALESCE
            // turns an all-NULL SUM into 0 so the NOT NULL dose columns accept it. randomblob(16)
            // yields a fresh 16-byte key per row. SyncId, SyncVector and CreatedById are left
            // NULL.
            migrationBuilder.Sql(@"
            INSERT INTO DosePeriodSummaries
            (
                ID,
                UserId,
                PeriodType,
                PeriodStartDate,
                Hp10Dose,
                Hp07Dose,
                DateCreated,
                DateModified,
                DateSyncCreated,
                DateSyncModified,
                IsDeleted
            )
            SELECT
                randomblob(16) AS ID,
                irr.UserId,
                1 AS PeriodType, -- 1 = Daily
                date(irr.DateReturned) AS PeriodStartDate,
                COALESCE(SUM(sr.Hp10Dose), 0) AS Hp10Dose,
                COALESCE(SUM(sr.Hp07Dose), 0) AS Hp07Dose,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                0
            FROM issuereturn_Records irr
            INNER JOIN SensorResults sr
                ON sr.ID = irr.ReturnResultId
            WHERE
                irr.IsDeleted = 0
                AND irr.ReturnResultId IS NOT NULL
                AND irr.UserId IS NOT NULL
                AND date(irr.DateReturned) = date('now')
            GROUP BY
                irr.UserId,
                date(irr.DateReturned);
            ");

            // Monthly backfill spans all dates, grouping per user by year and month of the return.
            // strftime('%Y-%m-01') snaps the start to the first of the month, so a return on the
            // 17th of March of some year adds to the row starting on the 1st of March of that
            // year. The daily rows above are not read here, so today's doses appear in both the
            // daily and the monthly rows.
            migrationBuilder.Sql(@"
            INSERT INTO DosePeriodSummaries
            (
                ID,
                UserId,
                PeriodType,
                PeriodStartDate,
                Hp10Dose,
                Hp07Dose,
                DateCreated,
                DateModified,
                DateSyncCreated,
                DateSyncModified,
                IsDeleted
            )
            SELECT
                randomblob(16) AS ID,
                irr.UserId,
                2 AS PeriodType, -- 2 = Monthly
                date(strftime('%Y-%m-01', irr.DateReturned)) AS PeriodStartDate,
                COALESCE(SUM(sr.Hp10Dose), 0) AS Hp10Dose,
                COALESCE(SUM(sr.Hp07Dose), 0) AS Hp07Dose,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                0
            FROM IssueReturn_Records irr
            INNER JOIN SensorResults sr
                ON sr.ID = irr.ReturnResultId
            WHERE
                irr.IsDeleted = 0
                AND irr.ReturnResultId IS NOT NULL
                AND irr.UserId IS NOT NULL
            GROUP BY
                irr.UserId,
                strftime('%Y', irr.DateReturned),
                strftime('%m', irr.DateReturned);
            ");

            // Yearly rows are summed from the monthly rows just inserted (type 2 only), so this
            // must run after the monthly insert; daily rows are ignored, so nothing is counted
            // twice. Each user gets one row per calendar year, starting on the 1st of January.
            migrationBuilder.Sql(@"
            INSERT INTO DosePeriodSummaries
            (
                ID,
                UserId,
                PeriodType,
                PeriodStartDate,
                Hp10Dose,
                Hp07Dose,
                DateCreated,
                DateModified,
                DateSyncCreated,
                DateSyncModified,
                IsDeleted
            )
            SELECT
                randomblob(16) AS ID,
                dps.UserId,
                4 AS PeriodType, -- 4 = Yearly
                date(strftime('%Y-01-01', dps.PeriodStartDate)) AS PeriodStartDate,
                COALESCE(SUM(dps.Hp10Dose), 0) AS Hp10Dose,
                COALESCE(SUM(dps.Hp07Dose), 0) AS Hp07Dose,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                0
            FROM DosePeriodSummaries dps
            WHERE
                dps.PeriodType = 2 -- Monthly only
                AND dps.IsDeleted = 0
            GROUP BY
                dps.UserId,
                strftime('%Y', dps.PeriodStartDate);
            ");

            // Five-year rolling totals come from the yearly rows, so this must run after the
            // yearly insert. The subquery w turns each yearly row of year Y into candidate start
            // years Y through Y-4. DISTINCT keeps one candidate per user and start year; without
            // it, overlapping candidates would repeat rows in the join and inflate the sums. Each
            // window then sums the yearly rows of that user that fall within startYear to
            // startYear+4. Example: yearly rows for years Y and Y+1 give six windows, starting Y-4
            // through Y+1; the window starting Y-4 holds only year Y, while the windows starting
            // Y-3 through Y hold both years.
            migrationBuilder.Sql(@"
            INSERT INTO DosePeriodSummaries
            (
                ID,
                UserId,
                PeriodType,
                PeriodStartDate,
                Hp10Dose,
                Hp07Dose,
                DateCreated,
                DateModified,
                DateSyncCreated,
                DateSyncModified,
                IsDeleted
            )
            SELECT
                randomblob(16) AS ID,
                y.UserId,
                5 AS PeriodType, -- 5 = FiveYear (Rolling)
                date((startYear) || '-01-01') AS PeriodStartDate,
                COALESCE(SUM(y.Hp10Dose), 0) AS Hp10Dose,
                COALESCE(SUM(y.Hp07Dose), 0) AS Hp07Dose,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                0
            FROM DosePeriodSummaries y
            JOIN (
                SELECT DISTINCT
                    dps.UserId,
                    CAST(strftime('%Y', dps.PeriodStartDate) AS INTEGER) - o.offset AS startYear
                FROM DosePeriodSummaries dps
                CROSS JOIN (
                    SELECT 0 AS offset
                    UNION ALL SELECT 1
                    UNION ALL SELECT 2
                    UNION ALL SELECT 3
                    UNION ALL SELECT 4
                ) o
                WHERE
                    dps.PeriodType = 4
                    AND dps.IsDeleted = 0
            ) w
                ON w.UserId = y.UserId
            WHERE
                y.PeriodType = 4
                AND y.IsDeleted = 0
                AND CAST(strftime('%Y', y.PeriodStartDate) AS INTEGER)
                    BETWEEN w.startYear AND w.startYear + 4
            GROUP BY
                y.UserId,
                w.startYear;
            ");

        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes every summary row the Up method backfilled; nothing
            // is written back to the source tables.
            migrationBuilder.DropTable(
                name: "DosePeriodSummaries");
        }
    }
}
