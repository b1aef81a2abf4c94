/*
 * An EF Core migration that uses raw SQL to clear the interval and early-renewal period columns on
 * maintenance definition rows of RoutineTestDefinitions. Rolling it back restores nothing.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;
using QualaNor.Core.Migrations.Sqlite;
using System.Text.Json;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230510101033_RemoveMaintenanceIntervalValues")]
    public partial class RemoveMaintenanceIntervalValues : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only rows whose RoutineTestDefinitionType equals 'MaintenanceDefinition' change. The
            // ID, Quantity and Unit columns of both periods are all set to NULL together.
            migrationBuilder.Sql("UPDATE RoutineTestDefinitions SET Interval_Quantity = NULL, Interval_ID = NULL, Interval_Unit = NULL, EarlyRenewalPeriod_ID = NULL, EarlyRenewalPeriod_Quantity = NULL, EarlyRenewalPeriod_Unit = NULL WHERE RoutineTestDefinitionType =  'MaintenanceDefinition'");
        }

        /// <summary>
        /// This is empty, so after a rollback the cleared values stay NULL.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            
        }
    }
}
