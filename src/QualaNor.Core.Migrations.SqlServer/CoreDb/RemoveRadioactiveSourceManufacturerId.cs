/*
 * An EF Core migration on CoreDbContext's schema that removes the ManufacturerId column from the
 * Assets table, and on rollback adds it back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230308114042_RemoveRadioactiveSourceManufacturerId")]
    public partial class RemoveRadioactiveSourceManufacturerId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every value stored in it.
            migrationBuilder.DropColumn(
                name: "ManufacturerId",
                table: "Assets");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Added back as nullable so existing rows can take NULL; the dropped values are not
            // restored.
            migrationBuilder.AddColumn<string>(
                name: "ManufacturerId",
                table: "Assets",
                type: "nvarchar(max)",
                nullable: true);
        }
    }
}
