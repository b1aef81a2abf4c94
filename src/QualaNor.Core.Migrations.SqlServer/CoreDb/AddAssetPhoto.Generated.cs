/*
 * Links each asset to an optional photo stored as a row in Files. Up adds the key column, indexes
 * it and only then binds it to Files with a foreign key, and Down undoes those three steps in
 * reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetPhoto : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing assets need no value when the column is added and an asset may
            // have no photo at all.
            migrationBuilder.AddColumn<Guid>(
                name: "PhotoId",
                table: "Assets",
                type: "uniqueidentifier",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Assets_PhotoId",
                table: "Assets",
                column: "PhotoId");

            // Restrict makes deleting a Files row fail while any asset still points at it as its
            // photo, so the asset's PhotoId must be cleared first.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Files_PhotoId",
                table: "Assets",
                column: "PhotoId",
                principalTable: "Files",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key and the index both depend on PhotoId, and SQL Server will not drop a
            // column that either still uses, so they must go before the column.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Files_PhotoId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_PhotoId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "PhotoId",
                table: "Assets");
        }
    }
}
