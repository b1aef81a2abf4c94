/*
 * Replaces the index on SyncHostChangeHistory's SyncClientOriginatorId with a composite index on
 * SyncClientOriginatorId then ChangeNo, and Down restores the single-column one.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20261022125423_AddHostChangeEntryIndex")]
public partial class AddHostChangeEntryIndex : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropIndex(
            name: "IX_SyncHostChangeHistory_SyncClientOriginatorId",
            table: "SyncHostChangeHistory");

        // SyncClientOriginatorId comes first, so lookups by originator alone can still use this
        // index, and rows for one originator are kept ordered by ChangeNo.
        migrationBuilder.CreateIndex(
            name: "IX_SyncHostChangeHistory_SyncClientOriginatorId_ChangeNo",
            table: "SyncHostChangeHistory",
            columns: ["SyncClientOriginatorId", "ChangeNo"]);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down undoes Up in reverse order, dropping the composite index before recreating the
        // original.
        migrationBuilder.DropIndex(
            name: "IX_SyncHostChangeHistory_SyncClientOriginatorId_ChangeNo",
            table: "SyncHostChangeHistory");

        migrationBuilder.CreateIndex(
            name: "IX_SyncHostChangeHistory_SyncClientOriginatorId",
            table: "SyncHostChangeHistory",
            column: "SyncClientOriginatorId");
    }
}
