/*
 * Replaces two data-grid capabilities with three finer-grained ones, using raw SQL against the
 * CoreDbContext schema. Up first inserts the three new Capabilities rows, then copies each role's
 * link to an old capability onto the matching new capability, and finally deletes the two old
 * capabilities along with their CapabilityRole links. This order matters: the copy queries read
 * the old CapabilityRole rows, which the removal step deletes. Down is empty, so reverting this
 * migration leaves the data as Up left it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260203162750_DropCanEditDataGridConfigurationCapability")]
    public partial class DropCanEditDataGridConfigurationCapability : Migration
    {
        /// <summary>
        /// Writes one Capabilities row. The capability's Name goes into both the Name and
        /// CapabilityType columns, and all four date columns are set to the current UTC time.
        /// </summary>
        private void InsertCapability(MigrationBuilder migrationBuilder, CapabilityDTO capability)
        {
            migrationBuilder.Sql($@"
                INSERT INTO [Capabilities] (ID, Name, CapabilityType, DateCreated, DateModified, DateSyncCreated, DateSyncModified, IsDeleted)
                VALUES ('{capability.ID}', '{capability.Name}', '{capability.Name}', GETUTCDATE(), GETUTCDATE(), GETUTCDATE(), GETUTCDATE(), '0');
                ");
        }

        /// <summary>
        /// For every role linked to oldCapability, adds a CapabilityRole row linking that role to
        /// newCapability. The old link is left in place for RemoveCapability to delete.
        /// </summary>
        private void ReplaceCapabilityInRoles(MigrationBuilder migrationBuilder, CapabilityDTO oldCapability,
            CapabilityDTO newCapability)
        {
            migrationBuilder.Sql($@"
                INSERT INTO [CapabilityRole] (RoleId, CapabilityId, ID, DateCreated, DateModified, DateSyncCreated, DateSyncModified, IsDeleted)
                SELECT
                    cr.RoleId,
                    '{newCapability.ID}',
                    newid(),
                    GETUTCDATE(),
                    GETUTCDATE(),
                    GETUTCDATE(),
                    GETUTCDATE(),
                    '0'
                FROM CapabilityRole cr
                WHERE cr.CapabilityId = '{oldCapability.ID}'
                AND NOT EXISTS (
                    SELECT 1
                    FROM CapabilityRole cr2
                    WHERE cr2.RoleId = cr.RoleId
                      AND cr2.CapabilityId = '{newCapability.ID}'
                );
                ");
        }

        /// <summary>
        /// The role links are deleted before the capability row, so no CapabilityRole row is left
        /// naming the removed ID.
        /// </summary>
        private void RemoveCapability(MigrationBuilder migrationBuilder, CapabilityDTO capability)
        {
            migrationBuilder.Sql(@"
                DELETE FROM [CapabilityRole]
                WHERE [CapabilityId] = '" + capability.ID + @"';
                ");
            migrationBuilder.Sql(@"
                DELETE FROM [Capabilities]
                WHERE [ID] = '" + capability.ID + @"';
                ");
        }

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The IDs are fixed, so each capability has the same key in every database this
            // migration runs against.
            var canEditPersonalDataGridConfigurationsCapability = new CapabilityDTO
            {
                ID = "fdaaa439-5d14-4969-8aa3-c62137762ad4",
                Name = "QualaNor.Modules.DataGrid.Authorization.Capabilities.CanEditPersonalDataGridConfigurationsCapability"
            };
            var canEditSharedDataGridConfigurationsCapability = new CapabilityDTO
            {
                ID = "68d48c0c-af37-41ae-8095-ba62c892190e",
                Name = "QualaNor.Modules.DataGrid.Authorization.Capabilities.CanEditSharedDataGridConfigurationsCapability"
            };
            var canViewSharedDataGridConfigurationsCapability = new CapabilityDTO
            {
                ID = "ade2c611-7046-4617-ba3c-79a9bbae6495",
                Name = "QualaNor.Modules.DataGrid.Authorization.Capabilities.CanViewSharedDataGridConfigurationsCapability"
            };
            var canEditDataGridConfigurationCapability = new CapabilityDTO
            {
                ID = "696cf715-9051-4916-b9aa-a7e2b18f7c92",
                Name = "QualaNor.Modules.DataGrid.Authorization.Capabilities.Home.CanEditDataGridConfigurationCapability"
            };
            var canViewHomeCapability = new CapabilityDTO
            {
                ID = "1bf79da8-5da5-4311-88a5-3ec56836bf93",
                Name = "QualaNor.Modules.DataGrid.Authorization.Capabilities.Home.CanViewHomeCapability"
            };

            // The new capabilities are inserted before any role is linked to them.
            InsertCapability(migrationBuilder, canEditPersonalDataGridConfigurationsCapability);
            InsertCapability(migrationBuilder, canEditSharedDataGridConfigurationsCapability);
            InsertCapability(migrationBuilder, canViewSharedDataGridConfigurationsCapability);

            ReplaceCapabilityInRoles(migrationBuilder, canEditDataGridConfigurationCapability, canEditSharedDataGridConfigurationsCapability);
            ReplaceCapabilityInRoles(migrationBuilder, canViewHomeCapability, canEditPersonalDataGridConfigurationsCapability);
            ReplaceCapabilityInRoles(migrationBuilder, canViewHomeCapability, canViewSharedDataGridConfigurationsCapability);

            // This must run after the replacements above, because they select the very links it
            // deletes.
            RemoveCapability(migrationBuilder, canEditDataGridConfigurationCapability);
            RemoveCapability(migrationBuilder, canViewHomeCapability);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
