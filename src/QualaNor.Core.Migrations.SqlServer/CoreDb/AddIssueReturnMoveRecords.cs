/*
 * Schema migration, applied by Entity Framework Core against the CoreDbContext model, that links
 * issue/return records to move records. Up adds two optional GUID columns to issuereturn_Records,
 * indexes each one and ties each to MoveRecords.ID with a foreign key. Down removes the same
 * objects in reverse dependency order. The identifier in the Migration attribute sets where this
 * step falls in the applied sequence.
 */
#nullable disable

using System;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb {
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230127163001_AddIssueReturnMoveRecords")]
    public partial class AddIssueReturnMoveRecords : Migration {
        protected override void Up(MigrationBuilder migrationBuilder) {
            // The column is nullable, so rows already in the table get NULL and need no default
            // value. NULL also passes the foreign key check.
            migrationBuilder.AddColumn<Guid>(
                name: "IssueMoveRecordId",
                table: "issuereturn_Records",
                type: "uniqueidentifier",
                nullable: true);

            migrationBuilder.AddColumn<Guid>(
                name: "ReturnMoveRecordId",
                table: "issuereturn_Records",
                type: "uniqueidentifier",
                nullable: true);

            // Indexing the referencing columns lets lookups, and the key checks made when
            // MoveRecords rows are deleted, avoid scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_IssueMoveRecordId",
                table: "issuereturn_Records",
                column: "IssueMoveRecordId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_ReturnMoveRecordId",
                table: "issuereturn_Records",
                column: "ReturnMoveRecordId");

            // No onDelete is given, so the default no-action rule applies: a MoveRecords row that
            // is still referenced cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_MoveRecords_IssueMoveRecordId",
                table: "issuereturn_Records",
                column: "IssueMoveRecordId",
                principalTable: "MoveRecords",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Records_MoveRecords_ReturnMoveRecordId",
                table: "issuereturn_Records",
                column: "ReturnMoveRecordId",
                principalTable: "MoveRecords",
                principalColumn: "ID");
        }

        protected override void Down(MigrationBuilder migrationBuilder) {
            // Constraints are dropped first, then indexes, then columns, because SQL Server
            // refuses to drop a column that an index or foreign key still depends on.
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

            migrationBuilder.DropColumn(
                name: "IssueMoveRecordId",
                table: "issuereturn_Records");

            migrationBuilder.DropColumn(
                name: "ReturnMoveRecordId",
                table: "issuereturn_Records");
        }
    }
}
