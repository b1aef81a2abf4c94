/*
 * Adds a required boolean IsDisabledState column to the SQLite AssetStates table in Up, and Down
 * drops it again so the schema returns to its earlier shape.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230325172029_AddIsDisabledState")]
    public partial class AddIsDisabledState : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite keeps booleans as INTEGER, and the default of false fills existing rows so
            // the non-nullable column can be added.
            migrationBuilder.AddColumn<bool>(
                name: "IsDisabledState",
                table: "AssetStates",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored flag value, so rolling back loses that
            // data.
            migrationBuilder.DropColumn(
                name: "IsDisabledState",
                table: "AssetStates");
        }
    }
}
