/*
 * Reshapes the issue-return tables. IssueReturnPrompts loses ReturnValue and has ReturnValueIsFile
 * renamed, and Sensors and Events gain nullable links to issuereturn_Activities and
 * issuereturn_Records. issuereturn_Records gains a Reason text, and BatchMoveRecords.IssuePeriod
 * gets a default. Up adds columns before the indexes and foreign keys that use them. Down removes
 * foreign keys and indexes before columns, because SQL Server will not drop a column that a
 * constraint or index still refers to.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddIssueReturnRecordReason : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes its data. Down re-adds it as an empty nullable column,
            // so earlier values are not restored.
            migrationBuilder.DropColumn(
                name: "ReturnValue",
                table: "IssueReturnPrompts");

            // A rename keeps the stored values, so the new column starts with whatever the old one
            // held.
            migrationBuilder.RenameColumn(
                name: "ReturnValueIsFile",
                table: "IssueReturnPrompts",
                newName: "IsShownToAllElectronicIssue");

            migrationBuilder.AddColumn<Guid>(
                name: "CurrentIssueReturnActivityId",
                table: "Sensors",
                type: "uniqueidentifier",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Reason",
                table: "issuereturn_Records",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<Guid>(
                name: "IssueReturnRecordId",
                table: "Events",
                type: "uniqueidentifier",
                nullable: true);

            // Only the default changes: inserts that omit IssuePeriod get year 1 at offset zero,
            // and existing rows keep their values.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "IssuePeriod",
                table: "BatchMoveRecords",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // The index name carries the Assets prefix while the table is Sensors, and Down must
            // drop it by this exact name and table.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_CurrentIssueReturnActivityId",
                table: "Sensors",
                column: "CurrentIssueReturnActivityId");

            migrationBuilder.CreateIndex(
                name: "IX_Events_IssueReturnRecordId",
                table: "Events",
                column: "IssueReturnRecordId");

            // No onDelete is given, so the builder's default of NoAction applies. Deleting an
            // issuereturn_Records row then fails while Events rows point to it.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_issuereturn_Records_IssueReturnRecordId",
                table: "Events",
                column: "IssueReturnRecordId",
                principalTable: "issuereturn_Records",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_Assets_issuereturn_Activities_CurrentIssueReturnActivityId",
                table: "Sensors",
                column: "CurrentIssueReturnActivityId",
                principalTable: "issuereturn_Activities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys are dropped first because the indexes and columns below cannot be
            // dropped while these constraints use them.
            migrationBuilder.DropForeignKey(
                name: "FK_Events_issuereturn_Records_IssueReturnRecordId",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_issuereturn_Activities_CurrentIssueReturnActivityId",
                table: "Sensors");

            migrationBuilder.DropIndex(
                name: "IX_Assets_CurrentIssueReturnActivityId",
                table: "Sensors");

            migrationBuilder.DropIndex(
                name: "IX_Events_IssueReturnRecordId",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "CurrentIssueReturnActivityId",
                table: "Sensors");

            migrationBuilder.DropColumn(
                name: "Reason",
                table: "issuereturn_Records");

            migrationBuilder.DropColumn(
                name: "IssueReturnRecordId",
                table: "Events");

            // The rename back to ReturnValueIsFile comes before ReturnValue is re-added, undoing
            // Up's steps in reverse order.
            migrationBuilder.RenameColumn(
                name: "IsShownToAllElectronicIssue",
                table: "IssueReturnPrompts",
                newName: "ReturnValueIsFile");

            migrationBuilder.AddColumn<string>(
                name: "ReturnValue",
                table: "IssueReturnPrompts",
                type: "nvarchar(max)",
                nullable: true);

            // Naming the current default as oldDefaultValue and giving no new default removes the
            // default from IssuePeriod.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "IssuePeriod",
                table: "BatchMoveRecords",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));
        }
    }
}
