/*
 * Moves stored capability records for viewing and editing passbook records from the
 * DcsCompatibility type namespace to the ClassifiedWorkers one, matching on the stored
 * CapabilityType string. Each statement rewrites the matching rows in place, and Down leaves them
 * unchanged, so rolling back keeps the new names.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260519144410_UpdatePassbookRecordCapabilities")]
    public partial class UpdatePassbookRecordCapabilities : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Sets both CapabilityType and Name to the new full type name, so any Name that
            // differed before is overwritten. If no row matches, zero rows change and no error is
            // raised. suppressTransaction false keeps the statement inside the migration's
            // transaction.
            migrationBuilder.Sql(
                @"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.ClassifiedWorkers.Authorization.Capabilities.PassbookRecord.CanViewPassbookRecordsCapability',
                    [Name] = 'QualaNor.Modules.ClassifiedWorkers.Authorization.Capabilities.PassbookRecord.CanViewPassbookRecordsCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.DcsCompatibility.Authorization.Capabilities.PassbookRecord.CanViewPassbookRecordsCapability'",
                suppressTransaction: false);

            // The edit capability follows the same pattern as the view one, and the two statements
            // touch disjoint rows because their WHERE values differ.
            migrationBuilder.Sql(
                @"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.ClassifiedWorkers.Authorization.Capabilities.PassbookRecord.CanEditPassbookRecordsCapability',
                    [Name] = 'QualaNor.Modules.ClassifiedWorkers.Authorization.Capabilities.PassbookRecord.CanEditPassbookRecordsCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.DcsCompatibility.Authorization.Capabilities.PassbookRecord.CanEditPassbookRecordsCapability'",
                suppressTransaction: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
