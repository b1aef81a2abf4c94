/*
 * Makes ProbeId on the Assets table unique among non-null values, and reverses that. Up rebuilds
 * the index as unique with a filter excluding NULL, so any number of assets may have no probe but
 * no two can share one. Down rebuilds the plain non-unique index.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230601103850_AddAssetLinkedAsset")]
    public partial class AddAssetLinkedAsset : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old index is dropped first because the same name is reused for the new one.
            migrationBuilder.DropIndex(
                name: "IX_Assets_ProbeId",
                table: "Assets");

            // SQL Server fails to create this index if the table already holds duplicate non-null
            // ProbeId values.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_ProbeId",
                table: "Assets",
                column: "ProbeId",
                unique: true,
                filter: "[ProbeId] IS NOT NULL");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_Assets_ProbeId",
                table: "Assets");

            // Without the unique flag, duplicate ProbeId values are accepted again.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_ProbeId",
                table: "Assets",
                column: "ProbeId");
        }
    }
}
