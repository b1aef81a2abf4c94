/*
 * Entity Framework Core migration that reshapes two SQL Server tables. Up renames one
 * SensorResults column and adds five nullable columns, two to SensorSettings and three to
 * SensorResults. Down drops those five columns and renames the column back, so the schema returns
 * to its earlier shape. Every added column is nullable, so existing rows get NULL and no default
 * value is needed.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250709144614_AddDoseProfileIntervalResults")]
    public partial class AddDoseProfileIntervalResults : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps the values already stored in the column; they are neither converted
            // nor cleared under the new name.
            migrationBuilder.RenameColumn(
                name: "IsAlarmed",
                table: "SensorResults",
                newName: "IsAltProtocolModeEnabled");

            // A C# long maps to bigint. NULL marks rows written before this column existed.
            migrationBuilder.AddColumn<long>(
                name: "BaseEpdSettings_DoseProfileIntervalSeconds",
                table: "SensorSettings",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "DoseProfileInterval",
                table: "SensorSettings",
                type: "int",
                nullable: true);

            // These three int columns in SensorResults are nullable like the SensorSettings ones,
            // so older result rows stay valid.
            migrationBuilder.AddColumn<int>(
                name: "DmcResult_AlarmStatus",
                table: "SensorResults",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "DmcResult_DoseTimeSeconds",
                table: "SensorResults",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "DmcResult_ErrorStatus",
                table: "SensorResults",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards any values written to these columns since Up ran, so rolling back
            // loses that data.
            migrationBuilder.DropColumn(
                name: "BaseEpdSettings_DoseProfileIntervalSeconds",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "DoseProfileInterval",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "DmcResult_AlarmStatus",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_DoseTimeSeconds",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_ErrorStatus",
                table: "SensorResults");

            // The rename is reversed last, mirroring Up's first step, and the column keeps its
            // stored values under the old name.
            migrationBuilder.RenameColumn(
                name: "IsAltProtocolModeEnabled",
                table: "SensorResults",
                newName: "IsAlarmed");
        }
    }
}
