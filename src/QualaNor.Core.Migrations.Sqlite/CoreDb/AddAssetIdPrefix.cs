/*
 * Adds a nullable text column named AssetIdPrefix to the Facilities, Customers and AssetTypes
 * tables of the SQLite core database, and removes the same three columns when the migration is
 * rolled back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230220163106_AddAssetIdPrefix")]
    public partial class AddAssetIdPrefix : Migration
    {
        /// <summary>
        /// The columns are nullable, so rows already present get NULL and the change needs no
        /// default value or data backfill.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "AssetIdPrefix",
                table: "Facilities",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "AssetIdPrefix",
                table: "Customers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "AssetIdPrefix",
                table: "AssetTypes",
                type: "TEXT",
                nullable: true);
        }

        /// <summary>
        /// Reverses Up table by table, and any prefix values stored since Up ran are lost when the
        /// columns are dropped.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "AssetIdPrefix",
                table: "Facilities");

            migrationBuilder.DropColumn(
                name: "AssetIdPrefix",
                table: "Customers");

            migrationBuilder.DropColumn(
                name: "AssetIdPrefix",
                table: "AssetTypes");
        }
    }
}
