/*
 * Applies an Entity Framework Core schema change for SQLite on CoreDbContext: Up removes
 * ManufacturerId from the Assets table, and Down adds it back as a nullable TEXT column.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230308114241_RemoveRadioactiveSourceManufacturerId")]
    public partial class RemoveRadioactiveSourceManufacturerId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes every value it held, so running Down later cannot bring
            // that data back.
            migrationBuilder.DropColumn(
                name: "ManufacturerId",
                table: "Assets");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The restored column is nullable, so existing Assets rows can take NULL and no
            // default value is needed.
            migrationBuilder.AddColumn<string>(
                name: "ManufacturerId",
                table: "Assets",
                type: "TEXT",
                nullable: true);
        }
    }
}
