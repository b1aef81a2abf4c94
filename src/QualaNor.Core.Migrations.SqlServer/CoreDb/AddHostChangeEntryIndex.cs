/*
 * Swaps the single-column index on SyncHostChangeHistory.SyncClientOriginatorId for a non-unique
 * composite index on SyncClientOriginatorId then ChangeNo, and Down reverses the swap.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20261022125500_AddHostChangeEntryIndex")]
    public partial class AddHostChangeEntryIndex : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_SyncHostChangeHistory_SyncClientOriginatorId",
                table: "SyncHostChangeHistory");

            // Because SyncClientOriginatorId is the leading key, this index still serves lookups
            // by originator alone, and it also covers filtering or ordering by ChangeNo within one
            // originator.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostChangeHistory_SyncClientOriginatorId_ChangeNo",
                table: "SyncHostChangeHistory",
                columns: new[] { "SyncClientOriginatorId", "ChangeNo" },
                unique: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_SyncHostChangeHistory_SyncClientOriginatorId_ChangeNo",
                table: "SyncHostChangeHistory");

            // Recreates the earlier single-column index, which is non-unique because no unique
            // flag is passed.
            migrationBuilder.CreateIndex(
                name: "IX_SyncHostChangeHistory_SyncClientOriginatorId",
                table: "SyncHostChangeHistory",
                column: "SyncClientOriginatorId");
        }
    }
}
