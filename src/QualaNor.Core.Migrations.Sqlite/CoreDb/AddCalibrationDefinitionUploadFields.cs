/*
 * EF Core schema migration for the SQLite core database: Up adds two optional text columns to the
 * RoutineTestDefinitions table, and the Migration attribute's identifier sets its place among the
 * context's other migrations.
 */
namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    using QualaNor.Core.Database;

    /// <summary>  The add calibration definition upload fields.</summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Minor Code Smell",
        "S101:Types should be named in PascalCase",
        Justification = "convention defined by EF core.")]
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230613153646_AddCalibrationDefinitionUploadFields")]
    public partial class AddCalibrationDefinitionUploadFields : Migration
    {
        /// <summary>  The up.</summary>
        /// <param name="migrationBuilder">  The migration builder.</param>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in the table stay valid without a default value and get
            // NULL in this column.
            migrationBuilder.AddColumn<string>(
                name: "AssetIdFieldName",
                table: "RoutineTestDefinitions",
                type: "TEXT",
                nullable: true);

            // A separate AddColumn call, since SQLite's ALTER TABLE adds one column per statement,
            // so each column becomes its own command.
            migrationBuilder.AddColumn<string>(
                name: "CalibrationDateFieldName",
                table: "RoutineTestDefinitions",
                type: "TEXT",
                nullable: true);
        }

        /// <summary>  The down.</summary>
        /// <param name="migrationBuilder">  The migration builder.</param>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
