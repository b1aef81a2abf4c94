/*
 * Creates ReportSubscriptions, where each row is tied by a required TargetId to one
 * NotificationTargets row, and then adds a foreign key from Notifications.ReportSubscriptionId to
 * the new table. That key can only be added once the table exists. Indexes cover TargetId and the
 * DateSyncModified columns of ReportSubscriptions and ReportDefinitions.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddReportSubscription : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Scheduling values sit in the same row: ScheduledDate and StartDateTime are required
            // with the minimum timestamp default, LastRun is nullable, and SubscriptionFrequency
            // is a required integer. The ReportMasterParameters_ columns are all nullable, so a
            // subscription may leave every one of them empty.
            migrationBuilder.CreateTable(
                name: "ReportSubscriptions",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ReportSubscriptions"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Filter = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    LastRun = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ReportDefinitionId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ReportMasterParameters_ID = table.Column<Guid>(type: "TEXT", nullable: true),
                    ReportMasterParameters_ReportLogoUrl = table.Column<string>(type: "TEXT", nullable: true),
                    ReportMasterParameters_ThemeBackgroundColour = table.Column<string>(type: "TEXT", nullable: true),
                    ReportMasterParameters_ThemeForegroundColour = table.Column<string>(type: "TEXT", nullable: true),
                    ReportMasterParameters_TimeZone = table.Column<string>(type: "TEXT", nullable: true),
                    ScheduledDate = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    StartDateTime = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    SubscriptionFrequency = table.Column<int>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    TargetId = table.Column<byte[]>(type: "BLOB", nullable: false)
                },
                constraints: table =>
                {
                    // With Restrict, deleting a NotificationTargets row fails while any
                    // subscription still names it, so those subscriptions have to be removed or
                    // pointed at another target first.
                    table.ForeignKey(
                        name: "FK_ReportSubscriptions_NotificationTargets_TargetId",
                        column: x => x.TargetId,
                        principalTable: "NotificationTargets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This index goes on the ReportDefinitions table, keyed on its DateSyncModified
            // column, not on the table created above.
            migrationBuilder.CreateIndex(
                name: "IX_ReportDefinitions_DateSyncModified",
                table: "ReportDefinitions",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ReportSubscriptions_DateSyncModified",
                table: "ReportSubscriptions",
                column: "DateSyncModified");

            // SQLite builds no index for a foreign key column on its own. This index lets the
            // check that runs when a target is deleted, and lookups of a target's subscriptions,
            // use an index instead of scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_ReportSubscriptions_TargetId",
                table: "ReportSubscriptions",
                column: "TargetId");

            // Cascade means deleting a subscription also deletes its Notifications rows. SQLite
            // cannot add a foreign key through ALTER TABLE, so the provider rebuilds Notifications
            // to apply this key.
            migrationBuilder.AddForeignKey(
                name: "FK_Notifications_ReportSubscriptions_ReportSubscriptionId",
                table: "Notifications",
                column: "ReportSubscriptionId",
                principalTable: "ReportSubscriptions",
                principalColumn: "ID",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
