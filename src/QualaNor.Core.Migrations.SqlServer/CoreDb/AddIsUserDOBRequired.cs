/*
 * Adds a required boolean IsUserDOBRequired column to the DisplaySettings table, and Down removes
 * it to reverse the change.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230731111108_AddIsUserDOBRequired")]
    public partial class AddIsUserDOBRequired : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the default of false fills it in for rows that
            // already exist.
            migrationBuilder.AddColumn<bool>(
                name: "IsUserDOBRequired",
                table: "DisplaySettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it.
            migrationBuilder.DropColumn(
                name: "IsUserDOBRequired",
                table: "DisplaySettings");
        }
    }
}
