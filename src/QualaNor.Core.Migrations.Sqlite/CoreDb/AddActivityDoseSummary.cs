/*
 * Creates the ActivityDoseSummaries table on SQLite, indexes it on DateSyncModified, then fills it
 * with one row per activity. Each row holds the summed Hp10Dose and Hp07Dose of the SensorResults
 * linked to that activity's issue-return records. The steps run in order: the table must exist
 * before the index and the insert use it. Down drops the table, so the summed data goes with it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260519145341_AddActivityDoseSummary")]
    public partial class AddActivityDoseSummary : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // IDs are BLOB and dates are TEXT. The date columns default to "0001-01-01
            // 00:00:00+00:00" for rows inserted without a value for them.
            migrationBuilder.CreateTable(
                name: "ActivityDoseSummaries",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ActivityId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    Hp10Dose = table.Column<double>(type: "REAL", nullable: false),
                    Hp07Dose = table.Column<double>(type: "REAL", nullable: false)
                },
                constraints: table =>
                {
                    // The key is the ID column alone. The backfill below gives each row a fresh
                    // 16-byte random ID rather than reusing the ActivityId.
                    table.PrimaryKey("PK_ActivityDoseSummaries", x => x.ID);
                });

            // A plain, non-unique index on DateSyncModified.
            migrationBuilder.CreateIndex(
                name: "IX_ActivityDoseSummaries_DateSyncModified",
                table: "ActivityDoseSummaries",
                column: "DateSyncModified");

            // Only live records with both ReturnResultId and ActivityId set are read. The inner
            // join also drops records whose ReturnResultId matches no SensorResults row. Grouping
            // then yields one row per activity: two returns with Hp10Dose 0.2 and 0.3 give 0.5.
            // COALESCE writes 0 when every dose in a group is NULL. CURRENT_TIMESTAMP stores UTC
            // as "YYYY-MM-DD HH:MM:SS", without the offset that the column defaults carry.
            migrationBuilder.Sql("""

                 INSERT INTO ActivityDoseSummaries
                (
                    ID,
                    ActivityId,
                    DateCreated,
                    DateModified,
                    DateSyncCreated,
                    DateSyncModified,
                    SyncSourceCreatedId,
                    SyncSourceModifiedId,
                    IsDeleted,
                    DateDeleted,
                    Hp10Dose,
                    Hp07Dose
                )
                SELECT
                    randomblob(16) AS ID,
                    irr.ActivityId,
                    CURRENT_TIMESTAMP,
                    CURRENT_TIMESTAMP,
                    CURRENT_TIMESTAMP,
                    CURRENT_TIMESTAMP,
                    NULL,
                    NULL,
                    0,
                    NULL,
                    COALESCE(SUM(sr.Hp10Dose), 0) AS Hp10Dose,
                    COALESCE(SUM(sr.Hp07Dose), 0) AS Hp07Dose
                FROM issuereturn_Records irr
                INNER JOIN SensorResults sr
                    ON sr.ID = irr.ReturnResultId
                WHERE
                    irr.IsDeleted = 0
                    AND irr.ReturnResultId IS NOT NULL
                    AND irr.ActivityId IS NOT NULL
                GROUP BY
                    irr.ActivityId;

                """);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its index and every summary row. Running Up again
            // rebuilds the sums from the source tables.
            migrationBuilder.DropTable(
                name: "ActivityDoseSummaries");
        }
    }
}
