/*
 * Renames the two stored passbook-record capabilities, view and edit, in the Capabilities table
 * from their DcsCompatibility type names to ClassifiedWorkers type names, as an EF Core migration
 * for CoreDbContext. Down is empty, so rolling back leaves the rows renamed.
 */
#nullable enable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260519144248_UpdatePassbookRecordCapabilities")]
    public partial class UpdatePassbookRecordCapabilities : Migration
    {
        /// <summary>
        /// Each UPDATE matches rows on the old CapabilityType and sets CapabilityType and Name to
        /// the same new name. If no rows match, nothing changes.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only the WHERE clause checks CapabilityType, so a matched row's Name is overwritten
            // whatever it held before.
            migrationBuilder.Sql(
                """
                UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.ClassifiedWorkers.Authorization.Capabilities.PassbookRecord.CanViewPassbookRecordsCapability',
                    [Name] = 'QualaNor.Modules.ClassifiedWorkers.Authorization.Capabilities.PassbookRecord.CanViewPassbookRecordsCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.DcsCompatibility.Authorization.Capabilities.PassbookRecord.CanViewPassbookRecordsCapability'
                """
            );

            // This is the edit capability. It runs separately from the view update, so either one
            // can match rows while the other matches none.
            migrationBuilder.Sql(
                """
                UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Modules.ClassifiedWorkers.Authorization.Capabilities.PassbookRecord.CanEditPassbookRecordsCapability',
                    [Name] = 'QualaNor.Modules.ClassifiedWorkers.Authorization.Capabilities.PassbookRecord.CanEditPassbookRecordsCapability'
                WHERE [CapabilityType] = 'QualaNor.Modules.DcsCompatibility.Authorization.Capabilities.PassbookRecord.CanEditPassbookRecordsCapability'
                """
            );
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
