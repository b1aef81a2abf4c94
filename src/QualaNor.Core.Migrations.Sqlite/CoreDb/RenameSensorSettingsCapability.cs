/*
 * Renames two stored authorization capability entries in the Capabilities table, moving the edit
 * and view sensor settings capability type names from the SensorSettings namespace to
 * ScopedSensorSettings and back again. Up and Down each run two raw SQL updates, and no schema
 * changes are made.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20251211112409_RenameSensorSettingsCapability")]
    public partial class RenameSensorSettingsCapability : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <summary>
        /// Rows are matched on CapabilityType alone, and Name is overwritten with the same full
        /// type name whatever it held before. When no row matches, the update changes nothing and
        /// does not fail.
        /// </summary>
        protected override void Up(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanEditScopedSensorSettingsCapability',
                    [Name] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanEditScopedSensorSettingsCapability'
                WHERE [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanEditSensorSettingsCapability'");

            // This update and the edit update touch disjoint rows, so their order does not affect
            // the result.
            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanViewScopedSensorSettingsCapability',
                    [Name] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanViewScopedSensorSettingsCapability'
                WHERE [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanViewSensorSettingsCapability'");
        }

        /// <summary>
        /// Mirrors Up. Every row carrying a scoped type, including any added after Up ran, is
        /// renamed back to the older names.
        /// </summary>
        protected override void Down(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanEditSensorSettingsCapability',
                    [Name] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanEditSensorSettingsCapability'
                WHERE [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanEditScopedSensorSettingsCapability'");

            migrationBuilder.Sql(@"UPDATE [Capabilities]
                SET [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanViewSensorSettingsCapability',
                    [Name] = 'QualaNor.Mvc.Authorization.Capabilities.SensorSettings.CanViewSensorSettingsCapability'
                WHERE [CapabilityType] = 'QualaNor.Mvc.Authorization.Capabilities.ScopedSensorSettings.CanViewScopedSensorSettingsCapability'");
        }
    }
}
