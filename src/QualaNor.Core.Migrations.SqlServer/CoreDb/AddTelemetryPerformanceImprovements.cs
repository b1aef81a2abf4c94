/*
 * Reverts the schema in Down by dropping a foreign key, two tables, three indexes and two Assets
 * columns, then renaming, adding and widening columns. Steps run in the order written, so
 * dependent objects go before what they depend on.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
public partial class AddTelemetryPerformanceImprovements : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The foreign key goes first because SQL Server refuses to drop
        // CurrentIssueReturnActivityId while a constraint still references it.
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

        // This index also depends on that column, so it is dropped before the column.
        migrationBuilder.DropIndex(
            name: "IX_Assets_CurrentIssueReturnActivityId",
            table: "Assets");

        // Dropped before Token becomes nvarchar(max), which SQL Server cannot use as an index key
        // column.
        migrationBuilder.DropIndex(
            name: "IX_AccessTokens_Token",
            table: "AccessTokens");

        migrationBuilder.DropColumn(
            name: "CurrentIssueReturnActivityId",
            table: "Assets");

        migrationBuilder.DropColumn(
            name: "DateIssued",
            table: "Assets");

        migrationBuilder.RenameColumn(
            name: "Layers",
            table: "DataGridConfigurations",
            newName: "Widgets");

        // Nullable, so existing ViewSettings rows get NULL.
        migrationBuilder.AddColumn<Guid>(
            name: "SelectedDataGridConfigurationId",
            table: "ViewSettings",
            type: "uniqueidentifier",
            nullable: true);

        migrationBuilder.AlterColumn<string>(
            name: "Token",
            table: "AccessTokens",
            type: "nvarchar(max)",
            nullable: true,
            oldClrType: typeof(string),
            oldType: "nvarchar(450)",
            oldNullable: true);
    }
}
