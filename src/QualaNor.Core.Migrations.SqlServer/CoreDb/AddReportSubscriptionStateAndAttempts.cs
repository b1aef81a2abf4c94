/*
 * Adds five columns to the ReportSubscriptions table on SQL Server and removes them again on
 * rollback. Up and Down touch the same five columns, so applying one after the other leaves the
 * table's shape as it was.
 */
#region using

using QualaNor.Core.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#endregion

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{

    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260929134949_AddReportSubscriptionStateAndAttempts")]
    public partial class AddReportSubscriptionStateAndAttempts : Migration
    {

        /// <summary>
        /// Existing rows need a value in each new column: the two int columns are non-nullable and
        /// get 0 from their default, while the three text columns are nullable and start as NULL.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of 0 lets a non-nullable column be added to a table that already has
            // rows, so each existing subscription starts at 0 attempts.
            migrationBuilder.AddColumn<int>(
                name: "Attempts",
                table: "ReportSubscriptions",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // The three ExceptionInfo_ columns are nullable nvarchar(max), so a row may carry no
            // exception data and the text length has no fixed cap.
            migrationBuilder.AddColumn<string>(
                name: "ExceptionInfo_FullTypeName",
                table: "ReportSubscriptions",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ExceptionInfo_Message",
                table: "ReportSubscriptions",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ExceptionInfo_StackTrace",
                table: "ReportSubscriptions",
                type: "nvarchar(max)",
                nullable: true);

            // State is stored as an int, and existing rows get 0.
            migrationBuilder.AddColumn<int>(
                name: "State",
                table: "ReportSubscriptions",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <summary>
        /// Dropping the columns discards any attempt counts, states and exception text stored in
        /// them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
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
