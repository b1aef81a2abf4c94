/*
 * Rolls the video module back out of the SQLite core database by dropping the LiveFeeds,
 * LiveFeedStatuses and MediaServers tables when this migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260113163008_AddVideoModule")]
    public partial class AddVideoModule : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // DropTable deletes the table with every row it holds, so reverting loses all stored
            // feed data.
            migrationBuilder.DropTable(
                name: "LiveFeeds");

            migrationBuilder.DropTable(
                name: "LiveFeedStatuses");

            migrationBuilder.DropTable(
                name: "MediaServers");
        }
    }
}
