/*
 * EF Core migration for the SQLite core database that adds a required boolean IsIssuedState column
 * to AssetStates and drops it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20230306145749_AddAssetStateIsIssuedState")]
    public partial class AddAssetStateIsIssuedState : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite stores the flag as INTEGER, and the false default gives existing rows a value
            // because the column is non-null.
            migrationBuilder.AddColumn<bool>(
                name: "IsIssuedState",
                table: "AssetStates",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every stored IsIssuedState value.
            migrationBuilder.DropColumn(
                name: "IsIssuedState",
                table: "AssetStates");
        }
    }
}
