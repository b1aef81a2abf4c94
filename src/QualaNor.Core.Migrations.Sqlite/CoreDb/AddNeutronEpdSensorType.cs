/*
 * Reshapes the SQLite schema of the SensorSettings and SensorResults tables as an Entity Framework
 * Core migration. Up removes one settings flag, renames four existing columns so their data is
 * kept under new names, and then adds nullable threshold, dose, peak and rate columns. Down undoes
 * these steps in reverse order: it drops the added columns, renames the four columns back, and
 * then re-creates the removed flag. Every added column is nullable, so rows that already exist get
 * NULL instead of needing a default value.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore;

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(Database.CoreDbContext))]
    [Migration("20241216143234_AddNeutronEpdSensorType")]
    public partial class AddNeutronEpdSensorType : Migration
    {
        /// <summary>
        /// Applies the change going forward. The drop comes first and the renames come before the
        /// adds. No column added here reuses a name that a rename frees, so each step runs against
        /// a name the table already has or one it does not yet have. Values in IsNeutronEpdOnly are
        /// lost at this point, because Down can only re-create the column empty.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values outright; no other column in this
            // migration takes them over.
            migrationBuilder.DropColumn(
                name: "IsNeutronEpdOnly",
                table: "SensorSettings");

            // The rename keeps any stored threshold values, which now sit under the HpN warning
            // name. The other HpN and HpG+N threshold columns are all added fresh below and start
            // as NULL.
            migrationBuilder.RenameColumn(
                name: "HpGPlusHpNDoseAlarmThreshold",
                table: "SensorSettings",
                newName: "HpNDoseRateWarningThreshold");

            // RenameColumn keeps the wearer data in place. A drop followed by an add would empty
            // it. Only the EpdResult_ prefix changes, and the property part after the underscore
            // stays the same.
            migrationBuilder.RenameColumn(
                name: "EpdResult_WearerName",
                table: "SensorResults",
                newName: "BaseEpdResult_WearerName");

            // Same prefix change as the wearer name column, and it is reversed in Down the same
            // way.
            migrationBuilder.RenameColumn(
                name: "EpdResult_WearerId",
                table: "SensorResults",
                newName: "BaseEpdResult_WearerId");

            // This rename is the only way HpNRateOnWarning comes into existence. It is missing
            // from the AddColumn calls below, and Down renames it back instead of dropping it. Old
            // HpGPlusHpNDoseAlarm values therefore show up as HpNRateOnWarning.
            migrationBuilder.RenameColumn(
                name: "HpGPlusHpNDoseAlarm",
                table: "SensorResults",
                newName: "HpNRateOnWarning");

            // The settings thresholds added from here onward are double values stored as SQLite
            // REAL. Because they are nullable, every existing settings row reads NULL for each of
            // them until it is written again.
            migrationBuilder.AddColumn<double>(
                name: "HpGDoseAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGDoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGDoseRateWarningThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNDoseAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNDoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNDoseRateWarningThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNDoseAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNDoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            // The result columns start here. They come in three groups with the prefixes HpG,
            // HpGPlusN and HpN, and each group has dose, dose alarm, peak rate, peak time and rate
            // on/off alarm and warning values.
            migrationBuilder.AddColumn<double>(
                name: "HpGDose",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGDoseAlarm",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPeakRate",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // The DateTime peak time is stored as SQLite TEXT, which is the usual EF Core SQLite
            // mapping for DateTime. The HpGPlusN and HpN peak times below use the same mapping.
            migrationBuilder.AddColumn<DateTime>(
                name: "HpGPeakTime",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNDose",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNDoseAlarm",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNPeakRate",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // The peak time for the combined HpGPlusN group is nullable like its siblings, so
            // results written before this migration have no peak time.
            migrationBuilder.AddColumn<DateTime>(
                name: "HpGPlusNPeakTime",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNRateOffAlarm",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNRateOffWarning",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNRateOnAlarm",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNRateOnWarning",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGRateOffAlarm",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGRateOffWarning",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGRateOnAlarm",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGRateOnWarning",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNDose",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNDoseAlarm",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNPeakRate",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // This is the last of the three peak time columns. The HpN group gets only three rate
            // columns here, because its on-warning column comes from the rename above.
            migrationBuilder.AddColumn<DateTime>(
                name: "HpNPeakTime",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNRateOffAlarm",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNRateOffWarning",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNRateOnAlarm",
                table: "SensorResults",
                type: "REAL",
                nullable: true);
        }

        /// <summary>
        /// Reverts Up in reverse order. First it drops every column Up added, then it restores the
        /// four renamed names, and last it re-adds the dropped flag. Data in the dropped columns is
        /// lost on the way back.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The eight settings thresholds that Up added are dropped first.
            // HpNDoseRateWarningThreshold is left for the rename further down, because it is a
            // renamed column and not an added one.
            migrationBuilder.DropColumn(
                name: "HpGDoseAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "HpGDoseRateAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "HpGDoseRateWarningThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "HpGPlusNDoseAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "HpGPlusNDoseRateAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "HpGPlusNDoseRateWarningThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "HpNDoseAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "HpNDoseRateAlarmThreshold",
                table: "SensorSettings");

            // The result columns are dropped here. This covers every added result column and no
            // renamed one, so HpNRateOnWarning survives this block to be renamed back.
            migrationBuilder.DropColumn(
                name: "HpGDose",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGDoseAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGPeakRate",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGPeakTime",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGPlusNDose",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGPlusNDoseAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGPlusNPeakRate",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGPlusNPeakTime",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGPlusNRateOffAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGPlusNRateOffWarning",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGPlusNRateOnAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGPlusNRateOnWarning",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGRateOffAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGRateOffWarning",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGRateOnAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpGRateOnWarning",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpNDose",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpNDoseAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpNPeakRate",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpNPeakTime",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpNRateOffAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpNRateOffWarning",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "HpNRateOnAlarm",
                table: "SensorResults");

            // These renames run after the drops. That mirrors Up, where the renames came before
            // the adds, so each original name is restored with its data.
            migrationBuilder.RenameColumn(
                name: "HpNDoseRateWarningThreshold",
                table: "SensorSettings",
                newName: "HpGPlusHpNDoseAlarmThreshold");

            migrationBuilder.RenameColumn(
                name: "BaseEpdResult_WearerName",
                table: "SensorResults",
                newName: "EpdResult_WearerName");

            migrationBuilder.RenameColumn(
                name: "BaseEpdResult_WearerId",
                table: "SensorResults",
                newName: "EpdResult_WearerId");

            // This reverses the rename that created HpNRateOnWarning. Any values written to it
            // after Up return under HpGPlusHpNDoseAlarm.
            migrationBuilder.RenameColumn(
                name: "HpNRateOnWarning",
                table: "SensorResults",
                newName: "HpGPlusHpNDoseAlarm");

            // Re-creates the flag as a nullable bool stored as SQLite INTEGER. Its earlier values
            // were discarded by Up, so every row reads NULL after rollback.
            migrationBuilder.AddColumn<bool>(
                name: "IsNeutronEpdOnly",
                table: "SensorSettings",
                type: "INTEGER",
                nullable: true);
        }
    }
}
