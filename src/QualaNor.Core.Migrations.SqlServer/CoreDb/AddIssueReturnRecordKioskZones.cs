/*
 * Adds two optional zone links to issue/return records, an issue zone and a return zone, each
 * pointing at issuereturn_Zones. Up adds the nullable GUID columns, indexes them and then adds the
 * foreign keys. Down undoes this in reverse dependency order: constraints, then indexes, then
 * columns.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20260108135928_AddIssueReturnRecordKioskZones")]
public partial class AddIssueReturnRecordKioskZones : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable so existing rows get NULL, which lets the column be added to a populated table
        // without a default value.
        migrationBuilder.AddColumn<Guid>(
            name: "KioskIssueZoneId",
            table: "issuereturn_Records",
            type: "uniqueidentifier",
            nullable: true);

        // Kept separate from the issue zone so a record's issue and return zones can differ or be
        // set independently.
        migrationBuilder.AddColumn<Guid>(
            name: "KioskReturnZoneId",
            table: "issuereturn_Records",
            type: "uniqueidentifier",
            nullable: true);

        // Indexing each foreign key column speeds lookups by zone and lets SQL Server check zone
        // deletes without scanning the records table.
        migrationBuilder.CreateIndex(
            name: "IX_issuereturn_Records_KioskIssueZoneId",
            table: "issuereturn_Records",
            column: "KioskIssueZoneId");

        migrationBuilder.CreateIndex(
            name: "IX_issuereturn_Records_KioskReturnZoneId",
            table: "issuereturn_Records",
            column: "KioskReturnZoneId");

        // No onDelete is passed, so EF Core uses ReferentialAction.NoAction and deleting a zone
        // that records still reference fails.
        migrationBuilder.AddForeignKey(
            name: "FK_issuereturn_Records_issuereturn_Zones_KioskIssueZoneId",
            table: "issuereturn_Records",
            column: "KioskIssueZoneId",
            principalTable: "issuereturn_Zones",
            principalColumn: "ID");

        migrationBuilder.AddForeignKey(
            name: "FK_issuereturn_Records_issuereturn_Zones_KioskReturnZoneId",
            table: "issuereturn_Records",
            column: "KioskReturnZoneId",
            principalTable: "issuereturn_Zones",
            principalColumn: "ID");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Constraints are dropped first because SQL Server will not drop a column that a foreign
        // key still references.
        migrationBuilder.DropForeignKey(
            name: "FK_issuereturn_Records_issuereturn_Zones_KioskIssueZoneId",
            table: "issuereturn_Records");

        migrationBuilder.DropForeignKey(
            name: "FK_issuereturn_Records_issuereturn_Zones_KioskReturnZoneId",
            table: "issuereturn_Records");

        migrationBuilder.DropIndex(
            name: "IX_issuereturn_Records_KioskIssueZoneId",
            table: "issuereturn_Records");

        migrationBuilder.DropIndex(
            name: "IX_issuereturn_Records_KioskReturnZoneId",
            table: "issuereturn_Records");

        // Dropping the columns discards every zone link stored since Up ran; nothing copies those
        // values elsewhere.
        migrationBuilder.DropColumn(
            name: "KioskIssueZoneId",
            table: "issuereturn_Records");

        migrationBuilder.DropColumn(
            name: "KioskReturnZoneId",
            table: "issuereturn_Records");
    }
}
