/*
 * Adds a table of prompt responses and a link table that pairs them many-to-many with rows of
 * issuereturn_Activities, plus an index for lookups by prompt. Up builds the prompt table first
 * and the link table second, and Down removes them in the reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20220218092402_AddIssueReturnPrompts")]
public partial class AddIssueReturnPrompts : Migration {
  /// <summary>
  /// The prompt table must exist before the link table, because the link table's foreign key
  /// references it; issuereturn_Activities must already exist as well.
  /// </summary>
  protected override void Up(MigrationBuilder migrationBuilder) {
    migrationBuilder.CreateTable(
        name: "IssueReturnPrompts",
        columns: table => new {
          ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
          Type = table.Column<string>(type: "nvarchar(max)", nullable: true),
          ReturnValue = table.Column<string>(type: "nvarchar(max)", nullable: true),
          ReturnValueIsFile = table.Column<bool>(type: "bit", nullable: false),
          TimestampTimeUTC = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
          ToSend = table.Column<bool>(type: "bit", nullable: false),
          TimestampTimeUTCServer = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
        },
        constraints: table => {
          // ID has no default in the schema, so each insert must supply the Guid itself.
          table.PrimaryKey("PK_IssueReturnPrompts", x => x.ID);
        });

    // Link table pairing an activity with a prompt response. The composite key makes each
    // activity-prompt pairing unique; neither side cascades on delete.
    migrationBuilder.CreateTable(
        name: "ActivityIssueReturnPrompt",
        columns: table => new {
          ActivitiesID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
          IssueReturnPromptsID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
        },
        constraints: table => {
          // ActivitiesID is the key's leading column, so the key's index serves lookups by
          // activity but not lookups by prompt alone.
          table.PrimaryKey("PK_ActivityIssueReturnPrompt", x => new { x.ActivitiesID, x.IssueReturnPromptsID });
          table.ForeignKey(
              name: "FK_ActivityIssueReturnPrompt_issuereturn_Activities_ActivitiesID",
              column: x => x.ActivitiesID,
              principalTable: "issuereturn_Activities",
              principalColumn: "ID",
              onDelete: ReferentialAction.Restrict);
          table.ForeignKey(
              name: "FK_ActivityIssueReturnPrompt_IssueReturnPrompts_IssueReturnPromptsID",
              column: x => x.IssueReturnPromptsID,
              principalTable: "IssueReturnPrompts",
              principalColumn: "ID",
              onDelete: ReferentialAction.Restrict);
        });

    // Covers the second key column: it speeds finding a prompt's activities and the Restrict check
    // when a prompt row is deleted.
    migrationBuilder.CreateIndex(
        name: "IX_ActivityIssueReturnPrompt_IssueReturnPromptsID",
        table: "ActivityIssueReturnPrompt",
        column: "IssueReturnPromptsID");
  }

  /// <summary>
  /// The link table goes first, since dropping IssueReturnPrompts while the foreign key still
  /// points at it would fail; any data in both tables is lost.
  /// </summary>
  protected override void Down(MigrationBuilder migrationBuilder) {
    migrationBuilder.DropTable(
        name: "ActivityIssueReturnPrompt");

    migrationBuilder.DropTable(
        name: "IssueReturnPrompts");
  }
}
