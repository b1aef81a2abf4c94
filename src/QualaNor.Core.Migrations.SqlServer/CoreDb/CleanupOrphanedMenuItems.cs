/*
 * Deletes detached menu items when the migration is applied. A recursive query starts from items
 * with neither a nav bar configuration nor a parent group, then adds items whose group is already
 * in the set, so whole detached subtrees go. Down is empty, so reverting leaves the deleted rows
 * gone.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <summary>
/// Binds the migration to CoreDbContext; EF Core orders migrations by this identifier.
/// </summary>
[DbContext(typeof(CoreDbContext))]
[Migration("20260808200000_CleanupOrphanedMenuItems")]
/// <inheritdoc />
public class CleanupOrphanedMenuItems : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Example: unlinked A, B grouped under A, C under B; the anchor yields A, recursion adds B
        // then C, and one DELETE removes all three.
        migrationBuilder.Sql("""
            ;WITH [OrphanedMenuItems] AS
            (
                -- A valid top-level item belongs to a nav bar configuration. A valid child belongs to a group.
                -- Items with neither relationship are roots left behind by the old replace-on-save behavior.
                SELECT [ID]
                FROM [MenuItems]
                WHERE [NavBarConfigurationID] IS NULL
                  AND [GroupMenuItemID] IS NULL

                UNION ALL

                -- Include children of orphaned groups so the complete detached graph is deleted together.
                SELECT [child].[ID]
                FROM [MenuItems] AS [child]
                INNER JOIN [OrphanedMenuItems] AS [parent]
                    ON [child].[GroupMenuItemID] = [parent].[ID]
            )
            DELETE FROM [MenuItems]
            WHERE [ID] IN (SELECT [ID] FROM [OrphanedMenuItems]);
            """);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
    }
}
