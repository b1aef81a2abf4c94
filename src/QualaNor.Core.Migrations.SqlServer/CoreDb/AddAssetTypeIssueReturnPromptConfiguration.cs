/*
 * Adds a nullable integer IssueReturnPromptConfiguration column to IssueReturnPrompts and sets it
 * to 1 on rows whose Discriminator is AssetTypeIssueReturnPrompt. Down removes the column again.
 */
#pragma warning disable CA1314
namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    using Microsoft.EntityFrameworkCore.Infrastructure;

    /// <inheritdoc />
    [DbContext(typeof(Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20230314120114_AddAssetTypeIssueReturnPromptConfiguration")]
    public partial class AddAssetTypeIssueReturnPromptConfiguration : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing rows get NULL rather than needing a default
            // value.
            migrationBuilder.AddColumn<int>(
                type: "int",
                nullable: true,
                name: "IssueReturnPromptConfiguration",
                table: "IssueReturnPrompts");
            
            // This must run after AddColumn because it writes to the new column. Rows with any
            // other discriminator keep NULL.
            migrationBuilder.Sql("UPDATE IssueReturnPrompts Set IssueReturnPromptConfiguration = 1 WHERE Discriminator = 'AssetTypeIssueReturnPrompt'");
        }

        /// <inheritdoc />
        protected override void Down(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored value, including the 1s written by Up.
            migrationBuilder.DropColumn(
                name: "IssueReturnPromptConfiguration",
                table: "IssueReturnPrompts");
        }
    }
}
