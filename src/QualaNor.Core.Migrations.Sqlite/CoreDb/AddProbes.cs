/*
 * Schema migration for SQLite that links assets to probe assets and adds comment and asset-type
 * flags. Up adds a nullable ProbeId to Assets and RoutineTestResults, indexes it and points it at
 * Assets.ID by foreign key. Up also lets Comments.CommenterId hold null, and adds the boolean
 * IsSystemGenerated, IsProbe and integer ProbeRequirement columns. Down undoes each step in
 * dependency order: foreign keys first, then indexes, then columns, then restoring CommenterId as
 * required.
 */
#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230301111839_AddProbes")]
    public partial class AddProbes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing test results keep working with no probe recorded.
            migrationBuilder.AddColumn<byte[]>(
                name: "ProbeId",
                table: "RoutineTestResults",
                type: "BLOB",
                nullable: true);

            // After this, a comment can exist without a commenter.
            migrationBuilder.AlterColumn<byte[]>(
                name: "CommenterId",
                table: "Comments",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");

            // Existing comments are backfilled with false, as the column is NOT NULL.
            migrationBuilder.AddColumn<bool>(
                name: "IsSystemGenerated",
                table: "Comments",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "IsProbe",
                table: "AssetTypes",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // Existing asset types get 0 for the required NOT NULL column.
            migrationBuilder.AddColumn<int>(
                name: "ProbeRequirement",
                table: "AssetTypes",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // Nullable, so assets without a probe stay valid.
            migrationBuilder.AddColumn<byte[]>(
                name: "ProbeId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            // Both ProbeId columns get indexes before their foreign keys are added below.
            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestResults_ProbeId",
                table: "RoutineTestResults",
                column: "ProbeId");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_ProbeId",
                table: "Assets",
                column: "ProbeId");

            // Self-reference: an asset's ProbeId names another row in Assets. Restrict blocks
            // deleting an asset while another asset still names it as its probe.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_ProbeId",
                table: "Assets",
                column: "ProbeId",
                principalTable: "Assets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // No onDelete is given here, unlike the Assets key above.
            migrationBuilder.AddForeignKey(
                name: "FK_RoutineTestResults_Assets_ProbeId",
                table: "RoutineTestResults",
                column: "ProbeId",
                principalTable: "Assets",
                principalColumn: "ID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys go first, since they depend on the indexes and columns dropped after
            // them.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_ProbeId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_RoutineTestResults_Assets_ProbeId",
                table: "RoutineTestResults");

            migrationBuilder.DropIndex(
                name: "IX_RoutineTestResults_ProbeId",
                table: "RoutineTestResults");

            migrationBuilder.DropIndex(
                name: "IX_Assets_ProbeId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "ProbeId",
                table: "RoutineTestResults");

            migrationBuilder.DropColumn(
                name: "IsSystemGenerated",
                table: "Comments");

            migrationBuilder.DropColumn(
                name: "IsProbe",
                table: "AssetTypes");

            migrationBuilder.DropColumn(
                name: "ProbeRequirement",
                table: "AssetTypes");

            migrationBuilder.DropColumn(
                name: "ProbeId",
                table: "Assets");

            // Making the column NOT NULL again needs a value for comments with no commenter, so
            // those rows get this default.
            migrationBuilder.AlterColumn<byte[]>(
                name: "CommenterId",
                table: "Comments",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0],
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldNullable: true);
        }
    }
}
