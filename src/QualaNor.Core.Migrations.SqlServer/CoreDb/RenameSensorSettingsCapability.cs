/*
 * Moves two capability records, edit and view, from the SensorSettings type names to the
 * ScopedSensorSettings ones in the Capabilities table, and moves them back on rollback. Only row
 * data changes, not the schema. Each UPDATE finds rows by their current CapabilityType and sets
 * both CapabilityType and Name to the same full type string.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251211112443_RenameSensorSettingsCapability")]
    public partial class RenameSensorSettingsCapability : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Name is overwritten as well as CapabilityType, so any other value in Name on a
            // matching row is replaced. If no row matches, nothing changes.
            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanEditScopedSensorSettingsCapability',
                    [Name] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanEditScopedSensorSettingsCapability'
                WHERE [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanEditSensorSettingsCapability'");

            // The view capability uses its own statement. Its old and new strings differ from the
            // edit ones, so the two updates can run in either order.
            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanViewScopedSensorSettingsCapability',
                    [Name] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanViewScopedSensorSettingsCapability'
                WHERE [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanViewSensorSettingsCapability'");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rollback matches every row that holds the scoped edit type, including rows written
            // after Up ran, and gives them the old name.
            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanEditSensorSettingsCapability',
                    [Name] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanEditSensorSettingsCapability'
                WHERE [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanEditScopedSensorSettingsCapability'");

            // This mirrors the edit rollback for the view capability and sets Name back to the
            // type string.
            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanViewSensorSettingsCapability',
                    [Name] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanViewSensorSettingsCapability'
                WHERE [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanViewScopedSensorSettingsCapability'");
        }
    }
}
