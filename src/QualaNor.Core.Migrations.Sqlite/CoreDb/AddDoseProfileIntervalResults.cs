/*
 * Changes the SQLite schema behind CoreDbContext: Up renames one SensorResults column and adds
 * five nullable INTEGER columns across SensorSettings and SensorResults, while Down drops those
 * five columns and restores the old column name, undoing Up's steps in reverse order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250709144503_AddDoseProfileIntervalResults")]
    /// <inheritdoc />
    public partial class AddDoseProfileIntervalResults : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps the stored values, so existing rows carry their old flag values under
            // the new column name.
            migrationBuilder.RenameColumn(
                name: "IsAlarmed",
                table: "SensorResults",
                newName: "IsAltProtocolModeEnabled");

            // Nullable with no default, so rows that already exist get NULL here rather than
            // needing a value; unsigned CLR types still map to SQLite's INTEGER storage class.
            migrationBuilder.AddColumn<uint>(
                name: "BaseEpdSettings_DoseProfileIntervalSeconds",
                table: "SensorSettings",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<ushort>(
                name: "DoseProfileInterval",
                table: "SensorSettings",
                type: "INTEGER",
                nullable: true);

            // The three DmcResult columns are also nullable, so earlier results read back with no
            // values in them.
            migrationBuilder.AddColumn<int>(
                name: "DmcResult_AlarmStatus",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "DmcResult_DoseTimeSeconds",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "DmcResult_ErrorStatus",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards whatever was written to these columns since Up ran, so rolling
            // back loses that data.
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

            // Runs last, mirroring Up, where this rename came first.
            migrationBuilder.RenameColumn(
                name: "IsAltProtocolModeEnabled",
                table: "SensorResults",
                newName: "IsAlarmed");
        }
    }
}
