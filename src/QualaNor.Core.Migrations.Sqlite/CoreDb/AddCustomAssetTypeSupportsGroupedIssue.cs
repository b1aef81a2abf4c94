/*
 * EF Core migration for the SQLite core database that adds a nullable SupportsGroupedIssue flag to
 * AssetTypes and drops it on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20230714164107_AddCustomAssetTypeSupportsGroupedIssue")]
public partial class AddCustomAssetTypeSupportsGroupedIssue : Migration {
    protected override void Up(MigrationBuilder migrationBuilder) {
        // SQLite stores bools as INTEGER; nullable lets existing rows take NULL without needing a
        // default.
        migrationBuilder.AddColumn<bool>(
            name: "SupportsGroupedIssue",
            table: "AssetTypes",
            type: "INTEGER",
            nullable: true);
    }

    protected override void Down(MigrationBuilder migrationBuilder) {
        // Rolling back discards any stored flag values.
        migrationBuilder.DropColumn(
            name: "SupportsGroupedIssue",
            table: "AssetTypes");
    }
}
