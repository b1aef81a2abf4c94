/*
 * Adds a SQLite link table to the core database schema when Entity Framework Core applies this
 * migration, so that many activity rows can be tied to many issue return prompt rows.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20220218092402_AddIssueReturnPrompts")]
    public partial class AddIssueReturnPrompts : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both columns are non-nullable, so each row must name one activity and one prompt.
            migrationBuilder.CreateTable(
                name: "ActivityIssueReturnPrompt",
                columns: table => new
                {
                    ActivitiesID = table.Column<long>(nullable: false),
                    IssueReturnPromptsID = table.Column<long>(nullable: false)
                },
                constraints: table =>
                {
                    // The composite key lets each activity and prompt pair appear at most once, so
                    // inserting the same pair twice fails.
                    table.PrimaryKey("PK_ActivityIssueReturnPrompt", x => new { x.ActivitiesID, x.IssueReturnPromptsID });
                    // With Restrict, an activity cannot be deleted while any link row still points
                    // at it; remove its links first.
                    table.ForeignKey(
                        name: "FK_ActivityIssueReturnPrompt_issuereturn_Activities_ActivitiesID",
                        column: x => x.ActivitiesID,
                        principalTable: "issuereturn_Activities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Prompts follow the same rule, so deleting a prompt that is still linked is
                    // refused.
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
