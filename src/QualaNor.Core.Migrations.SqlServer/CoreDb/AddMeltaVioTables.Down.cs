/*
 * Rolls the database schema back past this migration on SQL Server. It first drops the MoveType
 * column from three tables and four dose columns from SensorResults, then drops eight tables. EF
 * Core runs Down when a database is migrated to a point before this migration.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddMeltaVioTables : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each call queues one schema operation, and EF Core runs them in the order written.
            migrationBuilder.DropColumn(
                name: "MoveType",
                table: "MoveOperationRules");

            migrationBuilder.DropColumn(
                name: "MoveType",
                table: "BatchMoveRecords");

            migrationBuilder.DropColumn(
                name: "MoveType",
                table: "BatchMoveChecklists");

            // Dropping these columns discards the values they hold, so rolling back loses that
            // sensor data.
            migrationBuilder.DropColumn(
                name: "Dose1",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Dose2",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Dose3",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Dose4",
                table: "SensorResults");

            // SQL Server refuses to drop a table that another table still references by foreign
            // key, so keep referencing tables earlier in this sequence.
            migrationBuilder.DropTable(
                name: "BatchMoveCriteria");

            migrationBuilder.DropTable(
                name: "MovePromptValues");

            migrationBuilder.DropTable(
                name: "SensorMoveCriteria");

            migrationBuilder.DropTable(
                name: "MovePrompts");

            migrationBuilder.DropTable(
                name: "MoveRecords");

            migrationBuilder.DropTable(
                name: "MoveOperationRules");

            migrationBuilder.DropTable(
                name: "BatchMoveChecklists");

            migrationBuilder.DropTable(
                name: "BatchMoveRecords");
        }
    }
}
