/*
 * Adds a SQL Server join table that links rows of issuereturn_Activities to rows of
 * IssueReturnPrompts in a many-to-many relation, with one row per linked pair.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddIssueReturnPrompts : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Holds only the two foreign-key columns; both are non-null, so every row must name
            // one activity and one prompt.
            migrationBuilder.CreateTable(
                name: "ActivityIssueReturnPrompt",
                columns: table => new
                {
                    ActivitiesID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    IssueReturnPromptsID = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key rejects a duplicate activity–prompt pair, so each link
                    // exists at most once.
                    table.PrimaryKey("PK_ActivityIssueReturnPrompt", x => new { x.ActivitiesID, x.IssueReturnPromptsID });
                    // With Restrict, deleting an activity fails while any link row still
                    // references it.
                    table.ForeignKey(
                        name: "FK_ActivityIssueReturnPrompt_issuereturn_Activities_ActivitiesID",
                        column: x => x.ActivitiesID,
                        principalTable: "issuereturn_Activities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Likewise, a prompt cannot be deleted until its link rows are removed first.
                    table.ForeignKey(
                        name: "FK_ActivityIssueReturnPrompt_IssueReturnPrompts_IssueReturnPromptsID",
                        column: x => x.IssueReturnPromptsID,
                        principalTable: "IssueReturnPrompts",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });
        }
    }
}
