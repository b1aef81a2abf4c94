#pragma warning disable 1591

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::QualaNor.Core.Database.CoreDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20230601122834_AddAssetLinkedAsset")]
    public partial class AddAssetLinkedAsset : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_Assets_ProbeId",
                table: "Assets");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_ProbeId",
                table: "Assets",
                column: "ProbeId",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_Assets_ProbeId",
                table: "Assets");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_ProbeId",
                table: "Assets",
                column: "ProbeId");
        }
    }
}
