/*
 * Adds plain, non-unique indexes on the DateSyncModified column of SyncClients and of Endpoints,
 * and Down removes them again. Both methods refer to each index only by name, so renaming an index
 * means changing it in both places, or Down will not find it.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddTcpClientEndpoint : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateIndex(
                name: "IX_SyncClients_DateSyncModified",
                table: "SyncClients",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Endpoints_DateSyncModified",
                table: "Endpoints",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_SyncClients_DateSyncModified",
                table: "SyncClients");

            migrationBuilder.DropIndex(
                name: "IX_Endpoints_DateSyncModified",
                table: "Endpoints");
        }
    }
}
