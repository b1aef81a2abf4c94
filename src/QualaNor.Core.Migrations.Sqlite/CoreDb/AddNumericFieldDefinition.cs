/*
 * Adds two nullable columns on upgrade, a REAL NumericValue on CustomFieldValues and a TEXT
 * UnitTypeName on CustomFieldDefinitions, and Down drops the same two so a rollback restores the
 * earlier schema.
 */
#pragma warning disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250815145912_AddNumericFieldDefinition")]
    public partial class AddNumericFieldDefinition : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing value rows get NULL rather than needing a default.
            migrationBuilder.AddColumn<double>(
                name: "NumericValue",
                table: "CustomFieldValues",
                type: "REAL",
                nullable: true);

            // Also nullable, leaving existing field definitions without a unit.
            migrationBuilder.AddColumn<string>(
                name: "UnitTypeName",
                table: "CustomFieldDefinitions",
                type: "TEXT",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards any numeric values stored since Up ran.
            migrationBuilder.DropColumn(
                name: "NumericValue",
                table: "CustomFieldValues");

            // Any stored unit names are lost on rollback as well.
            migrationBuilder.DropColumn(
                name: "UnitTypeName",
                table: "CustomFieldDefinitions");
        }
    }
}
