/*
 * Rolls back the notifications schema change by dropping the Notifications table when this
 * migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddNotifications : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also deletes every row stored in it, so a rollback loses all
            // notification data.
            migrationBuilder.DropTable(
                name: "Notifications");
        }
    }
}
