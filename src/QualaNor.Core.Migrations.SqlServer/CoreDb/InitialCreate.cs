/*
 * Rolls the database back by dropping twenty-five tables, one call at a time, in a fixed order. EF
 * Core runs this rollback when the database is moved back past this migration.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
#pragma warning disable 1591  // hide missing doc clues.
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// Each DropTable removes the table together with all of its rows, so rolling back cannot
        /// be undone without a backup.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Order matters when foreign keys link these tables, because SQL Server refuses to
            // drop a table that another table still references. If they are linked, a referencing
            // table must be dropped before the table it references, and moving a call earlier
            // could stop the rollback partway.
            migrationBuilder.DropTable(
                name: "Endpoints");

            migrationBuilder.DropTable(
                name: "NotificationTargets");

            migrationBuilder.DropTable(
                name: "ViewSettings");

            migrationBuilder.DropTable(
                name: "issuereturn_ActivityThresholds");

            migrationBuilder.DropTable(
                name: "DisplaySettings");

            migrationBuilder.DropTable(
                name: "Events");

            migrationBuilder.DropTable(
                name: "EventTriggerCriteria");

            migrationBuilder.DropTable(
                name: "issuereturn_Records");

            migrationBuilder.DropTable(
                name: "ScopedModules");

            migrationBuilder.DropTable(
                name: "SensorReaders");

            migrationBuilder.DropTable(
                name: "SensorResultAmendments");

            migrationBuilder.DropTable(
                name: "issuereturn_Activities");

            migrationBuilder.DropTable(
                name: "Sensors");

            migrationBuilder.DropTable(
                name: "SensorResults");

            migrationBuilder.DropTable(
                name: "Users");

            migrationBuilder.DropTable(
                name: "Modules");

            migrationBuilder.DropTable(
                name: "AccessTokens");

            migrationBuilder.DropTable(
                name: "issuereturn_Zones");

            migrationBuilder.DropTable(
                name: "EventTriggers");

            migrationBuilder.DropTable(
                name: "ScopedSensorSettings");

            migrationBuilder.DropTable(
                name: "SensorTypes");

            migrationBuilder.DropTable(
                name: "Facilities");

            migrationBuilder.DropTable(
                name: "SensorSettings");

            migrationBuilder.DropTable(
                name: "Customers");

            // Addresses is dropped last, after every table whose keys might point at it.
            migrationBuilder.DropTable(
                name: "Addresses");
        }
    }
#pragma warning restore 1591
}
