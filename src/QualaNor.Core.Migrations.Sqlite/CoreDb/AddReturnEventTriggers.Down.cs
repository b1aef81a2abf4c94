/*
 * Reverts the AddReturnEventTriggers migration by removing the return-check schema it added to
 * Events and EventTriggers. The steps run in dependency order: foreign keys first, then tables,
 * then indexes, and finally the key columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddReturnEventTriggers : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys go first, so that neither the ReturnChecks table nor the three key
            // columns are still referenced by a constraint when they are removed.
            migrationBuilder.DropForeignKey(
                name: "FK_Events_issuereturn_Records_IssueReturnRecordId",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_SensorResults_ReturnResultId",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_EventTriggers_ReturnChecks_CheckId",
                table: "EventTriggers");

            migrationBuilder.DropTable(
                name: "SensorResultCheckCriteria");

            migrationBuilder.DropTable(
                name: "ReturnChecks");

            // Each index covering a key column is dropped before the column it covers.
            migrationBuilder.DropIndex(
                name: "IX_EventTriggers_CheckId",
                table: "EventTriggers");

            migrationBuilder.DropIndex(
                name: "IX_Events_IssueReturnRecordId",
                table: "Events");

            migrationBuilder.DropIndex(
                name: "IX_Events_ReturnResultId",
                table: "Events");

            // Column drops come last: EventTriggers loses CheckId, and Events loses
            // IssueReturnRecordId and ReturnResultId.
            migrationBuilder.DropColumn(
                name: "CheckId",
                table: "EventTriggers");

            migrationBuilder.DropColumn(
                name: "IssueReturnRecordId",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "ReturnResultId",
                table: "Events");
        }
    }
}
