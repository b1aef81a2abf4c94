/*
 * Rolls back a schema change: its Down step removes a MoveType column from three tables and four
 * dose columns from SensorResults, then drops eight tables, including the three that just lost
 * MoveType.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddMeltaVioTables : Migration
    {
        /// <summary>
        /// Entity Framework Core calls Down when the database is migrated back to a point before
        /// this migration, undoing the schema it adds.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "MoveType",
                table: "MoveOperationRules");

            migrationBuilder.DropColumn(
                name: "MoveType",
                table: "BatchMoveRecords");

            migrationBuilder.DropColumn(
                name: "MoveType",
                table: "BatchMoveChecklists");

            // The four dose columns leave SensorResults one call each, Dose1 through Dose4, while
            // the table itself stays.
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

            // Table drops run one by one in the order written, after every column drop above.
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
