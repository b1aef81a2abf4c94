/*
 * Undoes the asset-state schema change by dropping the AssetStateRelationships table, then the
 * AssetStates table, when this migration is rolled back.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

public partial class AddAssetStates : Migration
{
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable(name: "AssetStateRelationships");

        migrationBuilder.DropTable(name: "AssetStates");
    }
}
