/*
 * Replaces two older data-grid capabilities with three new ones while keeping role permissions. Up
 * first inserts the new capability rows. It then copies each role's link to an old capability onto
 * the matching new ones, and finally deletes the old capabilities along with their role links.
 * Every statement is raw SQL built from a capability's ID and Name.
 */
using System;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20260203161420_DropCanEditDataGridConfigurationCapability")]
public partial class DropCanEditDataGridConfigurationCapability : Migration
{
    /// <summary>
    /// Each call adds one row that uses the capability's Name as both Name and CapabilityType, sets
    /// all four date columns to the current time and marks the row not deleted.
    /// </summary>
    private void InsertCapability(MigrationBuilder migrationBuilder, CapabilityDTO capability)
    {
        migrationBuilder.Sql(
            $"""
            INSERT INTO [Capabilities] (ID, Name, CapabilityType, DateCreated, DateModified, DateSyncCreated, DateSyncModified, IsDeleted)
            VALUES ({SqliteUtils.GuidToSqliteBlob(capability.ID)}, '{capability.Name}', '{capability.Name}', CURRENT_TIMESTAMP, CURRENT_TIMESTAMP, CURRENT_TIMESTAMP, CURRENT_TIMESTAMP, '0');
            """);
    }

    /// <summary>
    /// Each role linked to oldCapability gets a new link to newCapability with a random 16-byte ID.
    /// The NOT EXISTS check skips roles that already hold newCapability, so no role ends up with
    /// the same capability twice.
    /// </summary>
    private void ReplaceCapabilityInRoles(MigrationBuilder migrationBuilder, CapabilityDTO oldCapability, CapabilityDTO newCapability)
    {
        migrationBuilder.Sql(
            $"""
            INSERT INTO [CapabilityRole] (RoleId, CapabilityId, ID, DateCreated, DateModified, DateSyncCreated, DateSyncModified, IsDeleted)
            SELECT
                cr.RoleId,
                {SqliteUtils.GuidToSqliteBlob(newCapability.ID)},
                randomblob(16),
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                CURRENT_TIMESTAMP,
                '0'
            FROM CapabilityRole cr
            WHERE cr.CapabilityId = X'{SqliteUtils.GuidToHex(new Guid(oldCapability.ID))}'
            AND NOT EXISTS (
                SELECT 1
                FROM CapabilityRole cr2
                WHERE cr2.RoleId = cr.RoleId
                  AND cr2.CapabilityId = X'{SqliteUtils.GuidToHex(new Guid(newCapability.ID))}'
            );
            """);
    }

    /// <summary>
    /// Role links are deleted before the capability row, so no CapabilityRole row is left referring
    /// to a removed capability.
    /// </summary>
    private void RemoveCapability(MigrationBuilder migrationBuilder, CapabilityDTO capability)
    {
        migrationBuilder.Sql(
            $"""
            DELETE FROM [CapabilityRole]
            WHERE [CapabilityId] = X'{SqliteUtils.GuidToHex(new Guid(capability.ID))}';
            """);

        migrationBuilder.Sql(
            $"""
            DELETE FROM [Capabilities]
            WHERE [ID] = X'{SqliteUtils.GuidToHex(new Guid(capability.ID))}';
            """);
    }

    protected override void Up(MigrationBuilder migrationBuilder)
    {
        CapabilityDTO can_edit_personal_grid = new()
        {
            ID = "fdaaa439-5d14-4969-8aa3-c62137762ad4",
            Name = "QualaNor.Modules.DataGrid.Authorization.Capabilities.CanEditPersonalDataGridConfigurationsCapability",
        };

        CapabilityDTO can_edit_shared_grid = new()
        {
            ID = "68d48c0c-af37-41ae-8095-ba62c892190e",
            Name = "QualaNor.Modules.DataGrid.Authorization.Capabilities.CanEditSharedDataGridConfigurationsCapability",
        };

        CapabilityDTO can_view_shared_grid = new()
        {
            ID = "ade2c611-7046-4617-ba3c-79a9bbae6495",
            Name = "QualaNor.Modules.DataGrid.Authorization.Capabilities.CanViewSharedDataGridConfigurationsCapability",
        };

        CapabilityDTO home_can_edit_grid = new()
        {
            ID = "696cf715-9051-4916-b9aa-a7e2b18f7c92",
            Name = "QualaNor.Modules.DataGrid.Authorization.Capabilities.Home.CanEditDataGridConfigurationCapability",
        };

        CapabilityDTO home_can_view_grid = new()
        {
            ID = "1bf79da8-5da5-4311-88a5-3ec56836bf93",
            Name = "QualaNor.Modules.DataGrid.Authorization.Capabilities.Home.CanViewHomeCapability",
        };

        // The new capabilities are inserted first so that they exist before the role links below
        // refer to them.
        InsertCapability(migrationBuilder, can_edit_personal_grid);
        InsertCapability(migrationBuilder, can_edit_shared_grid);
        InsertCapability(migrationBuilder, can_view_shared_grid);

        ReplaceCapabilityInRoles(migrationBuilder, home_can_edit_grid, can_edit_shared_grid);
        // home_can_view_grid maps to two capabilities. For example, a role R that holds it gains
        // one link to can_edit_personal_grid and a second link to can_view_shared_grid.
        ReplaceCapabilityInRoles(migrationBuilder, home_can_view_grid, can_edit_personal_grid);
        ReplaceCapabilityInRoles(migrationBuilder, home_can_view_grid, can_view_shared_grid);

        // Removal has to come after all replacements, because they read the old capabilities'
        // CapabilityRole rows, which RemoveCapability deletes.
        RemoveCapability(migrationBuilder, home_can_edit_grid);
        RemoveCapability(migrationBuilder, home_can_view_grid);

    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
    }
}
