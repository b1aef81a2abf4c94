/*
 * Adds three nullable columns to the Assets table, two int and one float, and Down removes the
 * same three. Because each new column allows null, existing rows need no default value.
 */
#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(global::QualaNor.Core.Database.CoreDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.MigrationAttribute("20230117120013_AddRadioactiveSourceProperties")]
    public partial class AddRadioactiveSourceProperties : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // The column is stored as a nullable int, so rows that existed before this migration
            // hold null here.
            migrationBuilder.AddColumn<int>(
                name: "DecayEmissionType",
                table: "Assets",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "Form",
                table: "Assets",
                type: "int",
                nullable: true);

            // SQL Server float is a double-precision type, which matches the double property type
            // given here.
            migrationBuilder.AddColumn<double>(
                name: "WorkingLifeYears",
                table: "Assets",
                type: "float",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards any values written to them after Up ran.
            migrationBuilder.DropColumn(
                name: "DecayEmissionType",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "Form",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "WorkingLifeYears",
                table: "Assets");
        }
    }
}
