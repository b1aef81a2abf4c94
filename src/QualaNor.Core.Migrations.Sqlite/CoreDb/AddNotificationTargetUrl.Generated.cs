/*
 * Adds an optional Url to notification targets and indexes their DateSyncModified column. It then
 * gives Notifications.TargetId and ResponseId real foreign keys. Down drops the keys first, then
 * the index and the column.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddNotificationTargetUrl : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "Url",
                table: "NotificationTargets",
                type: "TEXT",
                nullable: true);

            // The index lets queries filter or sort targets by DateSyncModified without scanning
            // the table.
            migrationBuilder.CreateIndex(
                name: "IX_NotificationTargets_DateSyncModified",
                table: "NotificationTargets",
                column: "DateSyncModified");

            // SQLite's ALTER TABLE cannot add a constraint to an existing table, so the EF Core
            // SQLite provider applies this by rebuilding Notifications. With Restrict, a target
            // cannot be deleted while notifications still refer to it.
            migrationBuilder.AddForeignKey(
                name: "FK_Notifications_NotificationTargets_TargetId",
                table: "Notifications",
                column: "TargetId",
                principalTable: "NotificationTargets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // No onDelete is given, so the default ReferentialAction.NoAction applies. ResponseId
            // is nullable, and rows with NULL here pass the check.
            migrationBuilder.AddForeignKey(
                name: "FK_Notifications_RadResponderResponses_ResponseId",
                table: "Notifications",
                column: "ResponseId",
                principalTable: "RadResponderResponses",
                principalColumn: "ID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_Notifications_NotificationTargets_TargetId",
                table: "Notifications");

            migrationBuilder.DropForeignKey(
                name: "FK_Notifications_RadResponderResponses_ResponseId",
                table: "Notifications");

            migrationBuilder.DropIndex(
                name: "IX_NotificationTargets_DateSyncModified",
                table: "NotificationTargets");

            migrationBuilder.DropColumn(
                name: "Url",
                table: "NotificationTargets");
        }
    }
}
