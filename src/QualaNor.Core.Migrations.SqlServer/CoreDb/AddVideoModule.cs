/*
 * Undoes this migration by dropping its three tables when the database is migrated back past it.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddVideoModule : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Tables are dropped in the order written, and each drop removes the table's rows as
            // well.
            migrationBuilder.DropTable(
                name: "LiveFeeds");

            migrationBuilder.DropTable(
                name: "LiveFeedStatuses");

            migrationBuilder.DropTable(
                name: "MediaServers");
        }
    }
}
