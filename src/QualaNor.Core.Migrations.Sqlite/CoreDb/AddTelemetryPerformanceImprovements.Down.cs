/*
 * Reverts this migration's schema changes when EF Core rolls it back. It removes the issue-return
 * link and the issued date from Assets, drops two tables and three indexes, renames a column back
 * and re-adds a nullable ViewSettings column. The steps run in order, so dependents are removed
 * before what they reference.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddTelemetryPerformanceImprovements : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key goes first because it relies on the CurrentIssueReturnActivityId
            // column and its index, which are dropped below.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_issuereturn_Activities_CurrentIssueReturnActivityId",
                table: "Assets");

            migrationBuilder.DropTable(
                name: "WidgetConfiguration");

            migrationBuilder.DropTable(
                name: "GridLayers");

            migrationBuilder.DropIndex(
                name: "IX_Assets_AssetTypeId_SerialNo_DateDisabled",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_CurrentIssueReturnActivityId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_AccessTokens_Token",
                table: "AccessTokens");

            // Dropping these columns discards their stored values.
            migrationBuilder.DropColumn(
                name: "CurrentIssueReturnActivityId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "DateIssued",
                table: "Assets");

            // Only the column name changes; the stored data stays in place.
            migrationBuilder.RenameColumn(
                name: "Layers",
                table: "DataGridConfigurations",
                newName: "Widgets");

            // Because the column is nullable, existing rows get null, and no earlier values are
            // restored.
            migrationBuilder.AddColumn<byte[]>(
                name: "SelectedDataGridConfigurationId",
                table: "ViewSettings",
                type: "BLOB",
                nullable: true);
        }
    }
}
