/*
 * Rolls back the asset-state schema by dropping its two tables when this Entity Framework Core
 * migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddAssetStates : Migration
    {
        /// <inheritdoc/>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The relationships table is dropped first, before AssetStates.
            migrationBuilder.DropTable(
                name: "AssetStateRelationships");

            migrationBuilder.DropTable(
                name: "AssetStates");
        }
    }
}
