using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230315120843_AddAssetTypeIssueReturnPromptConfiguration2")]
    public partial class AddAssetTypeIssueReturnPromptConfiguration2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable with no default, so every existing row starts with NULL here.
            migrationBuilder.AddColumn<int>(
                name: "IssueReturnPromptConfiguration",
                table: "IssueReturnPrompts",
                type: "INTEGER",
                nullable: true);

            // This must run after AddColumn so the column exists. Only rows whose Discriminator is
            // 'AssetTypeIssueReturnPrompt' get 1, and all other rows stay NULL.
            migrationBuilder.Sql(@"UPDATE IssueReturnPrompts Set IssueReturnPromptConfiguration = 1 WHERE Discriminator = 'AssetTypeIssueReturnPrompt'");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards the values written in Up. Applying Up again re-adds the
            // column and reruns the update.
            migrationBuilder.DropColumn(
                name: "IssueReturnPromptConfiguration",
                table: "IssueReturnPrompts");
        }
    }
}
