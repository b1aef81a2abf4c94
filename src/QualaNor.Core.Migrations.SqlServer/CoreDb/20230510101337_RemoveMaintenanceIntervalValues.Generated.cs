/*
 * An Entity Framework Core migration that sets the interval and early-renewal columns to NULL on
 * maintenance-type rows of RoutineTestDefinitions, through raw SQL in Up.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230510101337_RemoveMaintenanceIntervalValues")]
    public partial class RemoveMaintenanceIntervalValues : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The WHERE filter on RoutineTestDefinitionType limits the update to
            // 'MaintenanceDefinition' rows, so rows of other types keep their values.
            migrationBuilder.Sql(@"
UPDATE RoutineTestDefinitions
SET
    Interval_Quantity = NULL,
    Interval_ID = NULL,
    Interval_Unit = NULL,
    EarlyRenewalPeriod_ID = NULL,
    EarlyRenewalPeriod_Quantity = NULL,
    EarlyRenewalPeriod_Unit = NULL
WHERE RoutineTestDefinitionType = 'MaintenanceDefinition'");
        }

        /// <summary>
        /// Rolling back runs nothing, so the cleared values are not restored.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}
