/*
 * An Entity Framework Core schema migration for the SQL Server core database that adds a required
 * boolean column to the AssetStates table and removes it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;


namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230325174917_AddIsDisabledState")]
    public partial class AddIsDisabledState : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the false default is what fills every existing row
            // when the column is added.
            migrationBuilder.AddColumn<bool>(
                name: "IsDisabledState",
                table: "AssetStates",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the column and discards every value stored in it.
            migrationBuilder.DropColumn(
                name: "IsDisabledState",
                table: "AssetStates");
        }
    }
}
