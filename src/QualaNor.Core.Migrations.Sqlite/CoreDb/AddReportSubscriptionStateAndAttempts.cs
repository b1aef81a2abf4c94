/*
 * Extends the ReportSubscriptions table in a SQLite database through Entity Framework Core
 * migrations. Up adds two non-nullable integer columns, Attempts and State, and three nullable
 * text columns for exception details. Down drops the same five columns, so the schema returns to
 * its shape before this migration.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260929134910_AddReportSubscriptionStateAndAttempts")]
    public partial class AddReportSubscriptionStateAndAttempts : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows get 0 here, because SQLite can only add a NOT NULL column when a
            // non-null default is supplied.
            migrationBuilder.AddColumn<int>(
                name: "Attempts",
                table: "ReportSubscriptions",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // The three ExceptionInfo columns are nullable, so existing rows get NULL and no
            // default is needed.
            migrationBuilder.AddColumn<string>(
                name: "ExceptionInfo_FullTypeName",
                table: "ReportSubscriptions",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ExceptionInfo_Message",
                table: "ReportSubscriptions",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ExceptionInfo_StackTrace",
                table: "ReportSubscriptions",
                type: "TEXT",
                nullable: true);

            // Like Attempts, State starts at 0 for every existing row.
            migrationBuilder.AddColumn<int>(
                name: "State",
                table: "ReportSubscriptions",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any stored attempt counts, states and exception details,
            // because the columns are dropped together with their data.
            migrationBuilder.DropColumn(
                name: "Attempts",
                table: "ReportSubscriptions");

            migrationBuilder.DropColumn(
                name: "ExceptionInfo_FullTypeName",
                table: "ReportSubscriptions");

            migrationBuilder.DropColumn(
                name: "ExceptionInfo_Message",
                table: "ReportSubscriptions");

            migrationBuilder.DropColumn(
                name: "ExceptionInfo_StackTrace",
                table: "ReportSubscriptions");

            migrationBuilder.DropColumn(
                name: "State",
                table: "ReportSubscriptions");
        }
    }
}
