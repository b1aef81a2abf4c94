/*
 * Adds a required IssueReturnRecordId link from each SensorResultAmendments row to an
 * issuereturn_Records row. Existing rows are filled in by matching the record's ReturnResultId to
 * the amendment's SensorResultId. Up adds, fills, indexes and constrains the column, and Down
 * removes these in reverse order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.SqlServer.Metadata.Internal;
using QualaNor.Core.Database;
using QualaNor.Core.Migrations.SqlServer;
using System;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260922123218_AddIssueReturnIdToSensorResultAmendment")]
    public partial class AddIssueReturnIdToSensorResultAmendment : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so existing rows need a default for the column to be
            // added before the backfill overwrites it.
            migrationBuilder.AddColumn<Guid>(
                name: "IssueReturnRecordId",
                table: "SensorResultAmendments",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"));

            // This runs before the foreign key exists because SQL Server checks existing values
            // when the constraint is added. If several records share one ReturnResultId, UPDATE
            // with FROM applies just one, with no defined choice.
            migrationBuilder.Sql(@"UPDATE sra
SET sra.IssueReturnRecordId = irr.ID
FROM SensorResultAmendments sra
INNER JOIN issuereturn_Records irr
    ON irr.ReturnResultId = sra.SensorResultId;");

            migrationBuilder.CreateIndex(
                name: "IX_SensorResultAmendments_IssueReturnRecordId",
                table: "SensorResultAmendments",
                column: "IssueReturnRecordId");

            // Restrict refuses to delete an issue return record while any amendment still
            // references it.
            migrationBuilder.AddForeignKey(
                name: "FK_SensorResultAmendments_issuereturn_Records_IssueReturnRecordId",
                table: "SensorResultAmendments",
                column: "IssueReturnRecordId",
                principalTable: "issuereturn_Records",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key and index are dropped first because SQL Server will not drop a column that a
            // constraint or index still uses.
            migrationBuilder.DropForeignKey(
                name: "FK_SensorResultAmendments_issuereturn_Records_IssueReturnRecordId",
                table: "SensorResultAmendments");

            migrationBuilder.DropIndex(
                name: "IX_SensorResultAmendments_IssueReturnRecordId",
                table: "SensorResultAmendments");

            migrationBuilder.DropColumn(
                name: "IssueReturnRecordId",
                table: "SensorResultAmendments");
        }
    }
}
