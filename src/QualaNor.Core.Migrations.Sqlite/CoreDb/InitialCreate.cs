/*
 * Reverts the core database schema on SQLite by dropping its tables when Entity Framework Core
 * rolls this migration back. Down queues one DropTable operation per table, twenty-five in all,
 * and the migrator runs them in the order listed.
 */
using Sylenix.CS;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// Down only removes whole tables by name, with no column, index or data steps, so every
        /// row in these tables is lost on rollback.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            #region Tables

            // Names must match the created tables exactly, including the issuereturn_ prefix,
            // because a plain DROP TABLE on a missing name fails and stops the rollback.
            migrationBuilder.DropTable("Endpoints");
            migrationBuilder.DropTable("NotificationTargets");
            migrationBuilder.DropTable("ViewSettings");
            migrationBuilder.DropTable("issuereturn_ActivityThresholds");
            migrationBuilder.DropTable("DisplaySettings");
            migrationBuilder.DropTable("Events");
            migrationBuilder.DropTable("EventTriggerCriteria");
            migrationBuilder.DropTable("issuereturn_Records");
            migrationBuilder.DropTable("ScopedModules");
            migrationBuilder.DropTable("SensorReaders");
            migrationBuilder.DropTable("SensorResultAmendments");
            migrationBuilder.DropTable("issuereturn_Activities");
            migrationBuilder.DropTable("Sensors");
            migrationBuilder.DropTable("SensorResults");
            migrationBuilder.DropTable("Users");
            migrationBuilder.DropTable("Modules");
            migrationBuilder.DropTable("AccessTokens");
            migrationBuilder.DropTable("issuereturn_Zones");
            migrationBuilder.DropTable("EventTriggers");
            migrationBuilder.DropTable("ScopedSensorSettings");
            migrationBuilder.DropTable("SensorTypes");
            migrationBuilder.DropTable("Facilities");
            migrationBuilder.DropTable("SensorSettings");
            migrationBuilder.DropTable("Customers");
            migrationBuilder.DropTable("Addresses");

            #endregion
        }
    }
}
