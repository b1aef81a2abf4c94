/*
 * Narrows NotificationTargets.NotificationTargetType to 21 characters, adds a nullable Url column,
 * and adds the Notifications foreign keys for TargetId and ResponseId. Down undoes these steps in
 * reverse order. The foreign keys need the Notifications table that the AddNotifications migration
 * creates.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddNotificationTargetUrl : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The change from nvarchar(max) to nvarchar(21) fails if any stored value is longer
            // than 21 characters, so such rows must be corrected before Up runs.
            migrationBuilder.AlterColumn<string>(
                name: "NotificationTargetType",
                table: "NotificationTargets",
                type: "nvarchar(21)",
                maxLength: 21,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // The column is nullable, so existing rows receive NULL and no default is needed.
            migrationBuilder.AddColumn<string>(
                name: "Url",
                table: "NotificationTargets",
                type: "nvarchar(max)",
                nullable: true);

            // Every existing non-null TargetId must match a NotificationTargets row, or adding the
            // constraint fails. After that, a target that is still referenced cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Notifications_NotificationTargets_TargetId",
                table: "Notifications",
                column: "TargetId",
                principalTable: "NotificationTargets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // With no onDelete given, EF Core uses NoAction here. A NULL ResponseId is not
            // checked.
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

            migrationBuilder.DropColumn(
                name: "Url",
                table: "NotificationTargets");

            // Widening back to nvarchar(max) cannot truncate data, unlike the narrowing done in
            // Up.
            migrationBuilder.AlterColumn<string>(
                name: "NotificationTargetType",
                table: "NotificationTargets",
                type: "nvarchar(max)",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(21)",
                oldMaxLength: 21);
        }
    }
}
