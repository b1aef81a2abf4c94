/*
 * Reverts the report-subscription schema change by removing the ReportSubscriptions table and the
 * Notifications link to it, renaming Discriminator back to NotificationType, and making
 * NotificationTargets.EventTriggerId required again. The steps run in dependency order.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddReportSubscription : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key goes first, because the ReportSubscriptions table it references
            // cannot be dropped while the constraint still points at it.
            migrationBuilder.DropForeignKey(
                name: "FK_Notifications_ReportSubscriptions_ReportSubscriptionId",
                table: "Notifications");

            migrationBuilder.DropTable(
                name: "ReportSubscriptions");

            // The index is dropped before its column, because SQL Server will not drop a column
            // that an index still covers.
            migrationBuilder.DropIndex(
                name: "IX_Notifications_ReportSubscriptionId",
                table: "Notifications");

            migrationBuilder.DropColumn(
                name: "ReportSubscriptionId",
                table: "Notifications");

            migrationBuilder.RenameColumn(
                name: "Discriminator",
                table: "Notifications",
                newName: "NotificationType");

            // Since the column becomes non-nullable, a default value is supplied alongside the old
            // nullable definition.
            migrationBuilder.AlterColumn<Guid>(
                name: "EventTriggerId",
                table: "NotificationTargets",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"),
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldNullable: true);
        }
    }
}
