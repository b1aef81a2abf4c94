/*
 * Deletes menu items that belong to neither a nav bar configuration nor a group, together with
 * everything nested under them. Up runs one recursive SQL statement, and Down is empty, so
 * reverting the migration leaves the deleted rows gone.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20260808195900_CleanupOrphanedMenuItems")]
    public class CleanupOrphanedMenuItems : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The seed collects rows where both keys are null, and each recursion step adds rows
            // whose GroupMenuItemID matches a collected ID. For example, orphan 5 with child 8 and
            // grandchild 12 yields {5, 8, 12}, all removed by a single DELETE.
            migrationBuilder.Sql(@"
                WITH RECURSIVE [OrphanedMenuItems]([ID]) AS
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
                WHERE [ID] IN (SELECT [ID] FROM [OrphanedMenuItems]);");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
