/*
 * Schema migration that adds a numeric value column to custom field values and a unit type name
 * column to custom field definitions, and removes both on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20250815145944_AddNumericFieldDefinition")]
    public partial class AddNumericFieldDefinition : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in the table remain valid without a default value.
            migrationBuilder.AddColumn<double>(
                name: "NumericValue", table: "CustomFieldValues", type: "float", nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "UnitTypeName", table: "CustomFieldDefinitions", type: "nvarchar(max)", nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns on rollback discards any numeric values and unit names stored
            // since the upgrade.
            migrationBuilder.DropColumn(
                name: "NumericValue",
                table: "CustomFieldValues");

            migrationBuilder.DropColumn(
                name: "UnitTypeName",
                table: "CustomFieldDefinitions");
        }
    }
}
