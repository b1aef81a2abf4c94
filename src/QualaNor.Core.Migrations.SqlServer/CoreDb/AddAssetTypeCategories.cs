/*
 * An Entity Framework Core migration for the CoreDbContext SQL Server schema that gives asset
 * types a category reference: Up adds a nullable CategoryId column to AssetTypes, so existing rows
 * read NULL, and Down removes it again.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20230223155124_AddAssetTypeCategories")]
    public partial class AddAssetTypeCategories : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Adds the category reference as an optional uniqueidentifier; this step creates no
            // foreign key or index.
            migrationBuilder.AddColumn<Guid>(
                name: "CategoryId",
                table: "AssetTypes",
                type: "uniqueidentifier",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up by dropping the column, which discards any category values stored in it
            // since Up ran.
            migrationBuilder.DropColumn(
                name: "CategoryId",
                table: "AssetTypes");
        }
    }
}
