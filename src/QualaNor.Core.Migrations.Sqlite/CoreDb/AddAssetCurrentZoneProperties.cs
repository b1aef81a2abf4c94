/*
 * Adds current-state fields to the Assets table and fills them from existing history. Up first
 * adds three nullable reference columns (issue zone, move zone and user) and an IsIssued flag,
 * with an index and a restricting foreign key on each reference. It then runs two raw SQL
 * backfills, one from open issue records and one from move records. Down removes the constraints,
 * then the indexes, then the columns, which discards the backfilled values.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251002115012_AddAssetCurrentZoneProperties")]
    public partial class AddAssetCurrentZoneProperties : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The zone and user references are nullable so that assets with no open issue or no
            // move keep NULL after the backfill.
            migrationBuilder.AddColumn<byte[]>(
                name: "CurrentIssueZoneId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "CurrentMoveZoneId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "CurrentUserId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            // Existing rows take the default false; only the issue backfill below sets the flag to
            // 1.
            migrationBuilder.AddColumn<bool>(
                name: "IsIssued",
                table: "Assets",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // Each new reference column gets its own index, named to match the foreign keys added
            // next.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_CurrentIssueZoneId",
                table: "Assets",
                column: "CurrentIssueZoneId");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_CurrentMoveZoneId",
                table: "Assets",
                column: "CurrentMoveZoneId");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_CurrentUserId",
                table: "Assets",
                column: "CurrentUserId");

            // With Restrict, deleting a user or zone fails while any asset still points at it.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Users_CurrentUserId",
                table: "Assets",
                column: "CurrentUserId",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Assets_issuereturn_Zones_CurrentIssueZoneId",
                table: "Assets",
                column: "CurrentIssueZoneId",
                principalTable: "issuereturn_Zones",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Assets_issuereturn_Zones_CurrentMoveZoneId",
                table: "Assets",
                column: "CurrentMoveZoneId",
                principalTable: "issuereturn_Zones",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // Only open issues count: the record must have DateIssued set and DateReturned NULL.
            // Rows are numbered per asset with the newest DateIssued first, and the row numbered 1
            // supplies the zone and user. For example, with open issues dated day 3 and day 5, the
            // day-5 record wins. The EXISTS filter limits the update to assets that have such a
            // row; without it, every asset would get IsIssued = 1 and NULL references.
            migrationBuilder.Sql(@"
-- Step 1: Order issue records per asset by DateIssued and DateReturned descending
WITH OrderedIssues AS (
    SELECT
        ir.AssetId,
        ir.ZoneId,
        ir.UserId,
        ROW_NUMBER() OVER (
            PARTITION BY ir.AssetId
            ORDER BY ir.DateIssued DESC, ir.DateReturned DESC
        ) AS rn
    FROM issuereturn_Records ir
    WHERE ir.DateIssued IS NOT NULL AND ir.DateReturned IS NULL
)

-- Step 2: Update Assets with most recent issue info
UPDATE Assets
SET
    CurrentIssueZoneId = (
        SELECT oi.ZoneId
        FROM OrderedIssues oi
        WHERE oi.AssetId = Assets.ID AND oi.rn = 1
    ),
    CurrentUserId = (
        SELECT oi.UserId
        FROM OrderedIssues oi
        WHERE oi.AssetId = Assets.ID AND oi.rn = 1
    ),
    IsIssued = 1
WHERE EXISTS (
    SELECT 1
    FROM OrderedIssues oi
    WHERE oi.AssetId = Assets.ID AND oi.rn = 1
);
");

            // Move records join to their batch, which holds the ZoneId, and a row is skipped if
            // either the record or its batch is marked deleted. The newest batch IssuePeriod wins,
            // with the record's DateCreated breaking ties. Assets with no surviving move keep a
            // NULL move zone.
            migrationBuilder.Sql(@"
-- Step 1: Order move records per asset by IssuePeriod and DateCreated descending
WITH OrderedMoves AS (
    SELECT
        mr.AssetId,
        bmr.ZoneId,
        ROW_NUMBER() OVER (
            PARTITION BY mr.AssetId
            ORDER BY bmr.IssuePeriod DESC, mr.DateCreated DESC
        ) AS rn
    FROM MoveRecords mr
    INNER JOIN BatchMoveRecords bmr ON mr.BatchMoveRecordId = bmr.ID
    WHERE mr.IsDeleted = 0 AND bmr.IsDeleted = 0
)

-- Step 2: Update Assets with most recent move zone info
UPDATE Assets
SET CurrentMoveZoneId = (
    SELECT om.ZoneId
    FROM OrderedMoves om
    WHERE om.AssetId = Assets.ID AND om.rn = 1
)
WHERE EXISTS (
    SELECT 1
    FROM OrderedMoves om
    WHERE om.AssetId = Assets.ID AND om.rn = 1
);
");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign keys are dropped first because they depend on the indexed columns
            // removed below.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Users_CurrentUserId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_issuereturn_Zones_CurrentIssueZoneId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_issuereturn_Zones_CurrentMoveZoneId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_CurrentIssueZoneId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_CurrentMoveZoneId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_CurrentUserId",
                table: "Assets");

            // Dropping the columns loses the backfilled state; running Up again recomputes it from
            // the history tables.
            migrationBuilder.DropColumn(
                name: "CurrentIssueZoneId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "CurrentMoveZoneId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "CurrentUserId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "IsIssued",
                table: "Assets");
        }
    }
}
