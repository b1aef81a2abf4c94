/*
 * Adds a send-attempt counter and a last-failure timestamp to ReportSubscriptionEvent and remaps
 * stored State codes to a new numbering; Down maps the codes back and then drops both columns.
 */
using System;
using System.Text.Json;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260929134949_AddReportSubscriptionStateAndAttempts")]
    public partial class AddReportSubscriptionStateAndAttempts : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Non-nullable with default 0, so every existing row starts with zero attempts before
            // the failure rows are set to 1 below.
            migrationBuilder.AddColumn<int>(
                name: "SendAttempts",
                table: "ReportSubscriptionEvent",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Nullable, so rows that never failed keep no last-attempt time.
            migrationBuilder.AddColumn<DateTime>(
                name: "SendFailureLastAttempt",
                table: "ReportSubscriptionEvent",
                type: "datetime2",
                nullable: true);

            // Migrate legacy statuses written by the old binary (0 = Failure, 1 = Success, 2 = WaitingForDevice).
            migrationBuilder.Sql("UPDATE [ReportSubscriptionEvent] SET [State] = 7, [SendAttempts] = 1, [SendFailureLastAttempt] = [Timestamp] WHERE [State] = 0");
            // Must run before the 1 → 2 update: otherwise a row at 1 would become 2 there and then
            // 5 here.
            migrationBuilder.Sql("UPDATE [ReportSubscriptionEvent] SET [State] = 5 WHERE [State] = 2");
            migrationBuilder.Sql("UPDATE [ReportSubscriptionEvent] SET [State] = 2 WHERE [State] = 1");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Restore legacy statuses; the 2 → 1 update must run before the 5 → 2 update.
            migrationBuilder.Sql("UPDATE [ReportSubscriptionEvent] SET [State] = 1 WHERE [State] = 2");
            migrationBuilder.Sql("UPDATE [ReportSubscriptionEvent] SET [State] = 2 WHERE [State] = 5");
            // Independent of the other two updates, since neither reads or writes 0 or 7; states
            // other than 2, 5 and 7 are left as they are.
            migrationBuilder.Sql("UPDATE [ReportSubscriptionEvent] SET [State] = 0 WHERE [State] = 7");

            migrationBuilder.DropColumn(
                name: "SendAttempts",
                table: "ReportSubscriptionEvent");

            migrationBuilder.DropColumn(
                name: "SendFailureLastAttempt",
                table: "ReportSubscriptionEvent");
        }
    }
}
