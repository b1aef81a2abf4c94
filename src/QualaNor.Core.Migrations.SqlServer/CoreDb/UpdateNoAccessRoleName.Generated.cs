/*
 * Links every access token to a role. Up adds a non-null RoleId column to AccessTokens, indexes it
 * and the Token column, and then ties RoleId to Roles.ID with a foreign key. Down undoes these
 * steps in reverse, so nothing still depends on RoleId when the column is dropped.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class UpdateNoAccessRoleName : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-null, existing rows are filled with this fixed identifier.
            // If AccessTokens already has rows, Roles must hold a row with that ID, or the foreign
            // key added below fails its check of existing data.
            migrationBuilder.AddColumn<Guid>(
                name: "RoleId",
                table: "AccessTokens",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("68430f1e-c734-48f3-a312-9d88176dc564"));

            migrationBuilder.CreateIndex(
                name: "IX_AccessTokens_RoleId",
                table: "AccessTokens",
                column: "RoleId");

            // This index is not unique, so duplicate Token values remain allowed.
            migrationBuilder.CreateIndex(
                name: "IX_AccessTokens_Token",
                table: "AccessTokens",
                column: "Token");

            // Restrict means a role that any access token still references cannot be deleted until
            // those tokens are removed or reassigned.
            migrationBuilder.AddForeignKey(
                name: "FK_AccessTokens_Roles_RoleId",
                table: "AccessTokens",
                column: "RoleId",
                principalTable: "Roles",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped first because SQL Server will not drop a column that a
            // foreign key or index still references.
            migrationBuilder.DropForeignKey(
                name: "FK_AccessTokens_Roles_RoleId",
                table: "AccessTokens");

            migrationBuilder.DropIndex(
                name: "IX_AccessTokens_RoleId",
                table: "AccessTokens");

            migrationBuilder.DropIndex(
                name: "IX_AccessTokens_Token",
                table: "AccessTokens");

            // Dropping the column discards every token's role assignment, and running Up again
            // refills all rows with the default identifier.
            migrationBuilder.DropColumn(
                name: "RoleId",
                table: "AccessTokens");
        }
    }
}
