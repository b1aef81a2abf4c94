/*
 * Reshapes the IssueReturnPrompts table so that rows can reference an asset type or a routine test
 * definition, and can carry a discriminator string. Up relaxes two bit columns to nullable, then
 * adds the new columns, their indexes and their foreign keys. Down undoes these steps in reverse
 * order, removing the constraints before the columns they depend on.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
[DbContext(typeof(Database.CoreDbContext))]
[Migration("20230127162456_AddAssetTypeIssueReturnPrompts")]
public partial class AddAssetTypeIssueReturnPrompts : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // This and the next AlterColumn only drop the NOT NULL rule. The bit type stays the same,
        // so stored values are kept.
        migrationBuilder.AlterColumn<bool>(
            name: "IsShownToAllElectronicIssue",
            table: "IssueReturnPrompts",
            type: "bit",
            nullable: true,
            oldClrType: typeof(bool),
            oldType: "bit");

        migrationBuilder.AlterColumn<bool>(
            name: "IsRwpFileShown",
            table: "IssueReturnPrompts",
            type: "bit",
            nullable: true,
            oldClrType: typeof(bool),
            oldType: "bit");

        // Nullable, so rows that already exist stay valid with no asset type set.
        migrationBuilder.AddColumn<Guid>(
            name: "AssetTypeId",
            table: "IssueReturnPrompts",
            type: "uniqueidentifier",
            nullable: true);

        // EF Core uses a Discriminator column to tell entity types apart when they share one
        // table. The non-null default gives every existing row the value "IssueReturnPrompt".
        migrationBuilder.AddColumn<string>(
            name: "Discriminator",
            table: "IssueReturnPrompts",
            type: "nvarchar(max)",
            nullable: false,
            defaultValue: "IssueReturnPrompt");

        migrationBuilder.AddColumn<Guid>(
            name: "RoutineTestDefinitionId",
            table: "IssueReturnPrompts",
            type: "uniqueidentifier",
            nullable: true);

        // These indexes cover the two new foreign key columns, so lookups and joins by asset type
        // or routine test definition can use them.
        migrationBuilder.CreateIndex(
            name: "IX_IssueReturnPrompts_AssetTypeId",
            table: "IssueReturnPrompts",
            column: "AssetTypeId");

        migrationBuilder.CreateIndex(
            name: "IX_IssueReturnPrompts_RoutineTestDefinitionId",
            table: "IssueReturnPrompts",
            column: "RoutineTestDefinitionId");

        // With Cascade, deleting an AssetTypes row also deletes every prompt that points to it.
        migrationBuilder.AddForeignKey(
            name: "FK_IssueReturnPrompts_AssetTypes_AssetTypeId",
            table: "IssueReturnPrompts",
            column: "AssetTypeId",
            principalTable: "AssetTypes",
            principalColumn: "ID",
            onDelete: ReferentialAction.Cascade);

        // No onDelete is given, so the builder's default of NoAction applies. A routine test
        // definition that prompts still reference cannot be deleted.
        migrationBuilder.AddForeignKey(
            name: "FK_IssueReturnPrompts_RoutineTestDefinitions_RoutineTestDefinitionId",
            table: "IssueReturnPrompts",
            column: "RoutineTestDefinitionId",
            principalTable: "RoutineTestDefinitions",
            principalColumn: "ID");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The foreign keys and indexes are dropped first, because SQL Server will not drop a
        // column that a constraint or index still uses.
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

        migrationBuilder.DropColumn(
            name: "AssetTypeId",
            table: "IssueReturnPrompts");

        migrationBuilder.DropColumn(
            name: "Discriminator",
            table: "IssueReturnPrompts");

        migrationBuilder.DropColumn(
            name: "RoutineTestDefinitionId",
            table: "IssueReturnPrompts");

        // The default of false lets the column become NOT NULL again; it is the value meant for
        // rows that hold null when this runs.
        migrationBuilder.AlterColumn<bool>(
            name: "IsShownToAllElectronicIssue",
            table: "IssueReturnPrompts",
            type: "bit",
            nullable: false,
            defaultValue: false,
            oldClrType: typeof(bool),
            oldType: "bit",
            oldNullable: true);

        migrationBuilder.AlterColumn<bool>(
            name: "IsRwpFileShown",
            table: "IssueReturnPrompts",
            type: "bit",
            nullable: false,
            defaultValue: false,
            oldClrType: typeof(bool),
            oldType: "bit",
            oldNullable: true);
    }
}
