/*
 * Adds a required BLOB column IssueReturnRecordId to SensorResultAmendments, linking each
 * amendment to an issuereturn_Records row. Up runs four steps in order. It adds the column with an
 * empty default so existing rows satisfy the not-null rule, then copies IDs across by matching
 * issuereturn_Records.ReturnResultId to the amendment's SensorResultId. It then indexes the column
 * and adds a restrict-on-delete foreign key. Amendments with no matching record keep the empty
 * byte array. Down undoes these steps in reverse: constraint, index, column.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Sylenix.CS.Universal;
using QualaNor.Core.Database;
using QualaNor.Core;
using QualaNor.Core.Extensions;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260922123148_AddIssueReturnIdToSensorResultAmendment")]
    public partial class AddIssueReturnIdToSensorResultAmendment : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ────────────────────────────────────────────────
            // 1. Add column (empty by default)
            // ────────────────────────────────────────────────
            migrationBuilder.AddColumn<byte[]>(
                name: "IssueReturnRecordId",
                table: "SensorResultAmendments",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            // ────────────────────────────────────────────────
            // 2. Populate existing rows from the matching IssueReturnRecord
            //    (only rows that have a matching record are updated)
            // ────────────────────────────────────────────────
            migrationBuilder.Sql(@"UPDATE SensorResultAmendments
SET IssueReturnRecordId = (
    SELECT irr.ID
    FROM issuereturn_Records irr
    WHERE irr.ReturnResultId = SensorResultAmendments.SensorResultId
)
WHERE EXISTS (
    SELECT 1
    FROM issuereturn_Records irr
    WHERE irr.ReturnResultId = SensorResultAmendments.SensorResultId
);");

            // ────────────────────────────────────────────────
            // 3. Create index
            // ────────────────────────────────────────────────
            migrationBuilder.CreateIndex(
                name: "IX_SensorResultAmendments_IssueReturnRecordId",
                table: "SensorResultAmendments",
                column: "IssueReturnRecordId");

            // ────────────────────────────────────────────────
            // 4. Add FK explicitly (restrict on delete)
            // ────────────────────────────────────────────────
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
            // The foreign key is removed first because it depends on the column that is dropped
            // below; this mirrors Up in reverse order.
            migrationBuilder.DropForeignKey(
                name: "FK_SensorResultAmendments_issuereturn_Records_IssueReturnRecordId",
                table: "SensorResultAmendments");

            // Dropping the index before the column means the column is not removed while an index
            // still refers to it.
            migrationBuilder.DropIndex(
                name: "IX_SensorResultAmendments_IssueReturnRecordId",
                table: "SensorResultAmendments");

            // Removing the column discards the backfilled links. Running Up again recomputes them
            // from issuereturn_Records, and amendments without a matching record get the empty
            // default again.
            migrationBuilder.DropColumn(
                name: "IssueReturnRecordId",
                table: "SensorResultAmendments");
        }
    }
}
