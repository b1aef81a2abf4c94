/*
 * An Entity Framework Core migration for the SQLite core database that lets each row in
 * issuereturn_Records optionally point to two rows in MoveRecords. Up adds the two nullable BLOB
 * columns, then indexes them, then adds the foreign keys to MoveRecords.ID. Down undoes the same
 * steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20230127162138_AddIssueReturnMoveRecords")]
public partial class AddIssueReturnMoveRecords : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so rows already in the table get NULL and need no default value.
        migrationBuilder.AddColumn<byte[]>(
            name: "IssueMoveRecordId",
            table: "issuereturn_Records",
            type: "BLOB",
            nullable: true);

        migrationBuilder.AddColumn<byte[]>(
            name: "ReturnMoveRecordId",
            table: "issuereturn_Records",
            type: "BLOB",
            nullable: true);

        // Each link column gets its own index, named after the table and column.
        migrationBuilder.CreateIndex(
            name: "IX_issuereturn_Records_IssueMoveRecordId",
            table: "issuereturn_Records",
            column: "IssueMoveRecordId");

        migrationBuilder.CreateIndex(
            name: "IX_issuereturn_Records_ReturnMoveRecordId",
            table: "issuereturn_Records",
            column: "ReturnMoveRecordId");

        // With Restrict, a MoveRecords row cannot be deleted while any record still references it
        // through this column. A NULL value references nothing and does not block deletes.
        migrationBuilder.AddForeignKey(
            name: "FK_issuereturn_Records_MoveRecords_IssueMoveRecordId",
            table: "issuereturn_Records",
            column: "IssueMoveRecordId",
            principalTable: "MoveRecords",
            principalColumn: "ID",
            onDelete: ReferentialAction.Restrict);

        migrationBuilder.AddForeignKey(
            name: "FK_issuereturn_Records_MoveRecords_ReturnMoveRecordId",
            table: "issuereturn_Records",
            column: "ReturnMoveRecordId",
            principalTable: "MoveRecords",
            principalColumn: "ID",
            onDelete: ReferentialAction.Restrict);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The foreign keys are dropped first, because they depend on the indexes and columns
        // removed below.
        migrationBuilder.DropForeignKey(
            name: "FK_issuereturn_Records_MoveRecords_IssueMoveRecordId",
            table: "issuereturn_Records");

        migrationBuilder.DropForeignKey(
            name: "FK_issuereturn_Records_MoveRecords_ReturnMoveRecordId",
            table: "issuereturn_Records");

        migrationBuilder.DropIndex(
            name: "IX_issuereturn_Records_IssueMoveRecordId",
            table: "issuereturn_Records");

        migrationBuilder.DropIndex(
            name: "IX_issuereturn_Records_ReturnMoveRecordId",
            table: "issuereturn_Records");

        // Dropping the columns discards any links already stored in them.
        migrationBuilder.DropColumn(
            name: "IssueMoveRecordId",
            table: "issuereturn_Records");

        migrationBuilder.DropColumn(
            name: "ReturnMoveRecordId",
            table: "issuereturn_Records");
    }
}
