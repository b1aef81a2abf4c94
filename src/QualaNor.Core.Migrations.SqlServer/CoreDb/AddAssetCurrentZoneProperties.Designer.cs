#nullable enable
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(global::QualaNor.Core.Database.CoreDbContext))]
    [Migration("20251002115123_AddAssetCurrentZoneProperties")]
    public partial class AddAssetCurrentZoneProperties : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<Guid>(
                name: "CurrentIssueZoneId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            migrationBuilder.AddColumn<Guid>(
                name: "CurrentMoveZoneId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            migrationBuilder.AddColumn<Guid>(
                name: "CurrentUserId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "IsIssued",
                table: "Assets",
                type: "bit",
                nullable: false,
                defaultValue: false);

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

            // Update Issue Zone Id
            migrationBuilder.Sql(
                """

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
            UPDATE a
            SET
                a.CurrentIssueZoneId = oi.ZoneId,
                a.CurrentUserId = oi.UserId,
                a.IsIssued = 1
            FROM Assets a
            INNER JOIN OrderedIssues oi ON a.ID = oi.AssetId
            WHERE oi.rn = 1;

            """);

            // Update Move Zone Id
            migrationBuilder.Sql(
                """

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
            UPDATE a
            SET a.CurrentMoveZoneId = om.ZoneId
            FROM Assets a
            INNER JOIN OrderedMoves om ON a.ID = om.AssetId
            WHERE om.rn = 1;

            """);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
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
