/*
 * Undoes the report subscription change on SQLite by removing the link from Notifications to
 * ReportSubscriptions and then the table itself, restoring the NotificationType column name and
 * making NotificationTargets.EventTriggerId required again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
[Microsoft.EntityFrameworkCore.Migrations.Migration("20230713123433_AddReportSubscription")]
public partial class AddReportSubscription : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropForeignKey(
            name: "FK_Notifications_ReportSubscriptions_ReportSubscriptionId",
            table: "Notifications");

        // The table is dropped only after the foreign key that points at it has been removed.
        migrationBuilder.DropTable(
            name: "ReportSubscriptions");

        migrationBuilder.DropIndex(
            name: "IX_Notifications_ReportSubscriptionId",
            table: "Notifications");

        migrationBuilder.DropColumn(
            name: "ReportSubscriptionId",
            table: "Notifications");

        // Renaming keeps the values already stored in the column.
        migrationBuilder.RenameColumn(
            name: "Discriminator",
            table: "Notifications",
            newName: "NotificationType");

        // Existing nullable values become required, with an empty byte array as the column
        // default.
        migrationBuilder.AlterColumn<byte[]>(
            name: "EventTriggerId",
            table: "NotificationTargets",
            type: "BLOB",
            nullable: false,
            defaultValue: new byte[0],
            oldClrType: typeof(byte[]),
            oldType: "BLOB",
            oldNullable: true);
    }
}
