/*
 * Extends the IssueReturnPrompts table in a SQLite database so that one row can point to an asset
 * type or to a routine test definition, and can record which kind of row it is. Up makes two flag
 * columns nullable, adds two nullable BLOB key columns and a Discriminator column, then indexes
 * both key columns and ties them to their parent tables. Down reverses these steps in the opposite
 * order, so constraints are removed before the columns they depend on.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20230119103023_AddAssetTypeIssueReturnPrompts")]
    public partial class AddAssetTypeIssueReturnPrompts : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both flag columns become nullable, so rows that do not use these flags can store
            // null instead of a forced value.
            migrationBuilder.AlterColumn<bool>(
                name: "IsShownToAllElectronicIssue",
                table: "IssueReturnPrompts",
                type: "INTEGER",
                nullable: true,
                oldClrType: typeof(bool),
                oldType: "INTEGER");

            migrationBuilder.AlterColumn<bool>(
                name: "IsRwpFileShown",
                table: "IssueReturnPrompts",
                type: "INTEGER",
                nullable: true,
                oldClrType: typeof(bool),
                oldType: "INTEGER");

            // This column is nullable, so existing rows need no value and are linked to no asset
            // type.
            migrationBuilder.AddColumn<byte[]>(
                name: "AssetTypeId",
                table: "IssueReturnPrompts",
                type: "BLOB",
                nullable: true);

            // EF Core uses a Discriminator column to tell apart entity types that share one table;
            // the default fills every existing row with "IssueReturnPrompt" so the new non-null
            // column can be added.
            migrationBuilder.AddColumn<string>(
                name: "Discriminator",
                table: "IssueReturnPrompts",
                type: "TEXT",
                nullable: false,
                defaultValue: "IssueReturnPrompt");

            migrationBuilder.AddColumn<byte[]>(
                name: "RoutineTestDefinitionId",
                table: "IssueReturnPrompts",
                type: "BLOB",
                nullable: true);

            // Each foreign key column gets its own index, which serves lookups by parent and the
            // checks made when a parent row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_IssueReturnPrompts_AssetTypeId",
                table: "IssueReturnPrompts",
                column: "AssetTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_IssueReturnPrompts_RoutineTestDefinitionId",
                table: "IssueReturnPrompts",
                column: "RoutineTestDefinitionId");

            // With Cascade, deleting an asset type also deletes the prompts that reference it.
            migrationBuilder.AddForeignKey(
                name: "FK_IssueReturnPrompts_AssetTypes_AssetTypeId",
                table: "IssueReturnPrompts",
                column: "AssetTypeId",
                principalTable: "AssetTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Cascade);

            // No onDelete is given here, unlike the asset type key, so deleting a definition does
            // not cascade to its prompts.
            migrationBuilder.AddForeignKey(
                name: "FK_IssueReturnPrompts_RoutineTestDefinitions_RoutineTestDefinitionId",
                table: "IssueReturnPrompts",
                column: "RoutineTestDefinitionId",
                principalTable: "RoutineTestDefinitions",
                principalColumn: "ID");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys are dropped first because they depend on the columns and indexes
            // removed below.
            migrationBuilder.DropForeignKey(
                name: "FK_IssueReturnPrompts_AssetTypes_AssetTypeId",
                table: "IssueReturnPrompts");

            migrationBuilder.DropForeignKey(
                name: "FK_IssueReturnPrompts_RoutineTestDefinitions_RoutineTestDefinitionId",
                table: "IssueReturnPrompts");

            migrationBuilder.DropIndex(
                name: "IX_IssueReturnPrompts_AssetTypeId",
                table: "IssueReturnPrompts");

            migrationBuilder.DropIndex(
                name: "IX_IssueReturnPrompts_RoutineTestDefinitionId",
                table: "IssueReturnPrompts");

            // Dropping these three columns discards whatever values they hold, so running Down
            // loses that data.
            migrationBuilder.DropColumn(
                name: "AssetTypeId",
                table: "IssueReturnPrompts");

            migrationBuilder.DropColumn(
                name: "Discriminator",
                table: "IssueReturnPrompts");

            migrationBuilder.DropColumn(
                name: "RoutineTestDefinitionId",
                table: "IssueReturnPrompts");

            // The flags are made non-null again.
            migrationBuilder.AlterColumn<bool>(
                name: "IsShownToAllElectronicIssue",
                table: "IssueReturnPrompts",
                type: "INTEGER",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "INTEGER",
                oldNullable: true);

            migrationBuilder.AlterColumn<bool>(
                name: "IsRwpFileShown",
                table: "IssueReturnPrompts",
                type: "INTEGER",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "INTEGER",
                oldNullable: true);
        }
    }
}
