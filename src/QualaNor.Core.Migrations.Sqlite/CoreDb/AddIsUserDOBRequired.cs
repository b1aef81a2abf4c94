/*
 * Entity Framework Core migration for the SQLite core database that adds a required boolean
 * IsUserDOBRequired column to DisplaySettings in Up and removes it in Down.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;

using QualaNor.Core.Database;


#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230731111230_AddIsUserDOBRequired")]
    public partial class AddIsUserDOBRequired : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite has no boolean type, so the flag is stored as INTEGER. The default of false
            // fills existing rows so the non-nullable column can be added.
            migrationBuilder.AddColumn<bool>(
                name: "IsUserDOBRequired",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every stored value, and reapplying Up resets each row to
            // false.
            migrationBuilder.DropColumn(
                name: "IsUserDOBRequired",
                table: "DisplaySettings");
        }
    }
}
