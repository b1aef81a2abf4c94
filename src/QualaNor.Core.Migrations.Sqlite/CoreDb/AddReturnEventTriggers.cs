/*
 * Extends the SQLite schema of CoreDbContext so that events and event triggers can refer to return
 * checks, issue-return records and sensor results. Up adds nullable link columns to the existing
 * Events and EventTriggers tables and creates the ReturnChecks and SensorResultCheckCriteria
 * tables. It then indexes the new columns and adds foreign keys last, once every table they point
 * at exists.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20221026160136_AddReturnEventTriggers")]
    public partial class AddReturnEventTriggers : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing trigger rows simply get NULL and need no
            // backfill; only triggers tied to a return check will fill it.
            migrationBuilder.AddColumn<byte[]>(
                name: "CheckId",
                table: "EventTriggers",
                type: "BLOB",
                nullable: true);

            // Nullable for the same reason, since events recorded before this migration have no
            // issue-return record to point at.
            migrationBuilder.AddColumn<byte[]>(
                name: "IssueReturnRecordId",
                table: "Events",
                type: "BLOB",
                nullable: true);

            // Holds the ID of a row in SensorResults, which the foreign key added at the end of Up
            // enforces.
            migrationBuilder.AddColumn<byte[]>(
                name: "ReturnResultId",
                table: "Events",
                type: "BLOB",
                nullable: true);

            // ReturnChecks must exist before SensorResultCheckCriteria and before the
            // EventTriggers foreign key, because both reference its ID column. MaxAge is a
            // TimeSpan stored as TEXT and may be NULL, while IsEnabled is stored as INTEGER.
            migrationBuilder.CreateTable(
                name: "ReturnChecks",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SensorTypeId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    PowerOnTime = table.Column<string>(type: "TEXT", nullable: false),
                    MaxAge = table.Column<TimeSpan>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    LastSynced = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeletedLocal = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateDeletedMaster = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncResolutionMasterVersion = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ReturnChecks", x => x.ID);
                    // With Restrict, deleting a sensor type that any return check still references
                    // is refused instead of cascading to the checks.
                    table.ForeignKey(
                        name: "FK_ReturnChecks_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each row belongs to one ReturnChecks row through SensorResultCheckId. Unlike
            // ReturnChecks, its IsEnabled and Ordinal columns may be NULL.
            migrationBuilder.CreateTable(
                name: "SensorResultCheckCriteria",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    LastSynced = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeletedLocal = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateDeletedMaster = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncResolutionMasterVersion = table.Column<string>(type: "TEXT", nullable: true),
                    SensorResultCheckId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Type = table.Column<string>(type: "TEXT", nullable: false),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: true),
                    Ordinal = table.Column<int>(type: "INTEGER", nullable: true),
                    AbsoluteTolerance = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SensorResultCheckCriteria", x => x.ID);
                    // Restrict here means a return check cannot be deleted while criteria rows
                    // still point at it.
                    table.ForeignKey(
                        name: "FK_SensorResultCheckCriteria_ReturnChecks_SensorResultCheckId",
                        column: x => x.SensorResultCheckId,
                        principalTable: "ReturnChecks",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Unique, so at most one trigger can point at a given check. SQLite treats NULLs as
            // distinct in unique indexes, so any number of triggers without a check remain
            // allowed.
            migrationBuilder.CreateIndex(
                name: "IX_EventTriggers_CheckId",
                table: "EventTriggers",
                column: "CheckId",
                unique: true);

            // Not unique, because many events may share the same issue-return record.
            migrationBuilder.CreateIndex(
                name: "IX_Events_IssueReturnRecordId",
                table: "Events",
                column: "IssueReturnRecordId");

            migrationBuilder.CreateIndex(
                name: "IX_Events_ReturnResultId",
                table: "Events",
                column: "ReturnResultId");

            // Gives lookups and ordering by DateSyncModified an index to use instead of a full
            // table scan; the criteria table gets the same index below.
            migrationBuilder.CreateIndex(
                name: "IX_ReturnChecks_DateSyncModified",
                table: "ReturnChecks",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ReturnChecks_SensorTypeId",
                table: "ReturnChecks",
                column: "SensorTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_SensorResultCheckCriteria_DateSyncModified",
                table: "SensorResultCheckCriteria",
                column: "DateSyncModified");

            // Backs the criteria-to-check foreign key, so finding all criteria of one check uses
            // an index.
            migrationBuilder.CreateIndex(
                name: "IX_SensorResultCheckCriteria_SensorResultCheckId",
                table: "SensorResultCheckCriteria",
                column: "SensorResultCheckId");

            // No onDelete is given for the two Events keys, so the builder's default action
            // applies rather than the Restrict used elsewhere in this migration. The principal
            // tables must already exist.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_issuereturn_Records_IssueReturnRecordId",
                table: "Events",
                column: "IssueReturnRecordId",
                principalTable: "issuereturn_Records",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_Events_SensorResults_ReturnResultId",
                table: "Events",
                column: "ReturnResultId",
                principalTable: "SensorResults",
                principalColumn: "ID");

            // This key is added last because ReturnChecks is only created earlier in Up. Restrict
            // blocks deleting a check that a trigger still uses.
            migrationBuilder.AddForeignKey(
                name: "FK_EventTriggers_ReturnChecks_CheckId",
                table: "EventTriggers",
                column: "CheckId",
                principalTable: "ReturnChecks",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
