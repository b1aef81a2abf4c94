/*
 * Creates the Notifications table in the SQLite core schema, holding every notification kind in
 * one table. The kinds are told apart by a Discriminator string, and the email, SMS and
 * request/response JSON fields are nullable. Delivery is tracked through Status, AttemptCount,
 * DateSendAttempted and ErrorMessage, and sync through the DateSync* and SyncSource* columns. The
 * only foreign key declared here is the link to Events; the other reference columns are only
 * indexed. Down drops the whole table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddNotifications : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ID is a byte array stored as BLOB. The two Sqlite annotations declare it as the
            // primary key on the column itself, named PK_Notifications, which is why the
            // constraints block has no PrimaryKey call. The required date columns default to the
            // minimum DateTimeOffset text, so an insert that omits them still satisfies NOT NULL.
            // The 34-character limit on Discriminator belongs to the model; SQLite itself does not
            // enforce text lengths.
            migrationBuilder.CreateTable(
                name: "Notifications",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_Notifications"),
                    AttemptCount = table.Column<int>(type: "INTEGER", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSendAttempted = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Discriminator = table.Column<string>(type: "TEXT", maxLength: 34, nullable: false),
                    EmailHtmlContent = table.Column<string>(type: "TEXT", nullable: true),
                    EmailSubject = table.Column<string>(type: "TEXT", nullable: true),
                    EmailTextContent = table.Column<string>(type: "TEXT", nullable: true),
                    ErrorMessage = table.Column<string>(type: "TEXT", nullable: true),
                    EventId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    PendingEventType = table.Column<int>(type: "INTEGER", nullable: true),
                    ReportSubscriptionId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    RequestJson = table.Column<string>(type: "TEXT", nullable: true),
                    ResponseId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ResponseJson = table.Column<string>(type: "TEXT", nullable: true),
                    SamplePointId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SmsBody = table.Column<string>(type: "TEXT", nullable: true),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    TargetId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    TargetUrl = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Cascade means deleting an event deletes every notification that refers to
                    // it. EventId is nullable, so notifications without an event are unaffected.
                    table.ForeignKey(
                        name: "FK_Notifications_Events_EventId",
                        column: x => x.EventId,
                        principalTable: "Events",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            // DateSyncModified is indexed here as on the other synced tables, so rows can be
            // filtered or ordered by it without a full scan.
            migrationBuilder.CreateIndex(
                name: "IX_Notifications_DateSyncModified",
                table: "Notifications",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Notifications_EventId",
                table: "Notifications",
                column: "EventId");

            // ReportSubscriptionId and SamplePointId get indexes but no foreign key, so the
            // database does not check that they point at existing rows.
            migrationBuilder.CreateIndex(
                name: "IX_Notifications_ReportSubscriptionId",
                table: "Notifications",
                column: "ReportSubscriptionId");

            migrationBuilder.CreateIndex(
                name: "IX_Notifications_ResponseId",
                table: "Notifications",
                column: "ResponseId");

            migrationBuilder.CreateIndex(
                name: "IX_Notifications_SamplePointId",
                table: "Notifications",
                column: "SamplePointId");

            // Status is indexed so notifications can be picked out by delivery state without
            // scanning every row.
            migrationBuilder.CreateIndex(
                name: "IX_Notifications_Status",
                table: "Notifications",
                column: "Status");

            // TargetId is required but has no foreign key in this migration; the Restrict key to
            // NotificationTargets is added by AddNotificationTargetUrl.
            migrationBuilder.CreateIndex(
                name: "IX_Notifications_TargetId",
                table: "Notifications",
                column: "TargetId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its seven indexes and its foreign key to Events.
            migrationBuilder.DropTable(
                name: "Notifications");
        }
    }
}
