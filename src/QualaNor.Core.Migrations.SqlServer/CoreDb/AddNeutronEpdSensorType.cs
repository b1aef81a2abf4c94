/*
 * Reshapes two SQL Server tables used by CoreDbContext: SensorSettings and SensorResults. Up drops
 * one flag column, renames four columns so their existing values carry over, and adds 31 nullable
 * columns. The new columns split threshold and result values into three groups: HpG, HpN and
 * HpGPlusN. Down reverses every step: it drops the added columns, renames the four columns back
 * and re-creates the flag. Data held only in dropped columns does not come back in either
 * direction.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20241216143541_AddNeutronEpdSensorType")]
    public partial class AddNeutronEpdSensorType : Migration
    {
        /// <summary>
        /// Applies the schema change. Afterwards each group has three threshold columns in
        /// SensorSettings and eight result columns in SensorResults. The HpN group gets one of each
        /// set from a rename rather than an add.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping deletes every stored value of the flag. A later Down re-creates the column
            // empty, so these values are lost for good once Up runs.
            migrationBuilder.DropColumn(
                name: "IsNeutronEpdOnly",
                table: "SensorSettings");

            // A rename keeps the column's data. Every row's old alarm threshold value now appears
            // as the HpN dose rate warning threshold. Code reading this column after the migration
            // sees the old values until they are rewritten.
            migrationBuilder.RenameColumn(
                name: "HpGPlusHpNDoseAlarmThreshold",
                table: "SensorSettings",
                newName: "HpNDoseRateWarningThreshold");

            // Only the part before the underscore changes, from EpdResult to BaseEpdResult, for
            // both wearer columns. This keeps the wearer name and id columns sharing one prefix.
            migrationBuilder.RenameColumn(
                name: "EpdResult_WearerName",
                table: "SensorResults",
                newName: "BaseEpdResult_WearerName");

            migrationBuilder.RenameColumn(
                name: "EpdResult_WearerId",
                table: "SensorResults",
                newName: "BaseEpdResult_WearerId");

            // This rename supplies the HpN RateOnWarning result column. That is why the add list
            // below has RateOnAlarm, RateOffWarning and RateOffAlarm for HpN but no HpN
            // RateOnWarning. Adding one as well would clash with this renamed column.
            migrationBuilder.RenameColumn(
                name: "HpGPlusHpNDoseAlarm",
                table: "SensorResults",
                newName: "HpNRateOnWarning");

            // Every added column is nullable, so SQL Server can add it to tables that already hold
            // rows without a default value. Existing rows get NULL in each new column. The EF type
            // double maps to SQL Server float.
            migrationBuilder.AddColumn<double>(
                name: "HpGDoseAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGDoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGDoseRateWarningThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNDoseAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNDoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNDoseRateWarningThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            // The HpN threshold set has only the dose alarm and dose rate alarm adds. Its dose
            // rate warning column comes from the rename above, giving three threshold columns per
            // group like HpG and HpGPlusN.
            migrationBuilder.AddColumn<double>(
                name: "HpNDoseAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNDoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            // From here on, 23 result columns are added to SensorResults: eight for HpG, eight for
            // HpGPlusN and seven for HpN. The eighth HpN column is the renamed HpNRateOnWarning.
            migrationBuilder.AddColumn<double>(
                name: "HpGDose",
                table: "SensorResults",
                type: "float",
                nullable: true);

            // The alarm columns are typed as nullable double, not bit, so they store a number
            // rather than a yes/no flag.
            migrationBuilder.AddColumn<double>(
                name: "HpGDoseAlarm",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPeakRate",
                table: "SensorResults",
                type: "float",
                nullable: true);

            // Peak times use DateTime mapped to datetime2, while every other added result value is
            // a float. Each group has one peak time column next to its peak rate.
            migrationBuilder.AddColumn<DateTime>(
                name: "HpGPeakTime",
                table: "SensorResults",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNDose",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNDoseAlarm",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNPeakRate",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "HpGPlusNPeakTime",
                table: "SensorResults",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNRateOffAlarm",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNRateOffWarning",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNRateOnAlarm",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGPlusNRateOnWarning",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGRateOffAlarm",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGRateOffWarning",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGRateOnAlarm",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpGRateOnWarning",
                table: "SensorResults",
                type: "float",
                nullable: true);

            // The HpN result columns follow the same pattern as HpG, but RateOnWarning is absent.
            // This block therefore ends at RateOnAlarm.
            migrationBuilder.AddColumn<double>(
                name: "HpNDose",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNDoseAlarm",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNPeakRate",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "HpNPeakTime",
                table: "SensorResults",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNRateOffAlarm",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNRateOffWarning",
                table: "SensorResults",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "HpNRateOnAlarm",
                table: "SensorResults",
                type: "float",
                nullable: true);
        }

        /// <summary>
        /// Rolls the schema back to its state before Up. It drops all 31 added columns first, then
        /// restores the four old names, and adds the flag back last.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these eight threshold columns deletes any values written to them while the
            // migration was applied.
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

            // The 23 result columns dropped here match the adds in Up one for one. A column added
            // to Up without a matching drop here would survive a rollback.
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

            // The renamed threshold column is restored under its old name with whatever values it
            // holds now. Values written while Up was applied therefore stay in the old column.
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

            // This column is renamed back, not dropped, because it existed before Up under the old
            // name. Dropping it would lose the original alarm values that Up carried over.
            migrationBuilder.RenameColumn(
                name: "HpNRateOnWarning",
                table: "SensorResults",
                newName: "HpGPlusHpNDoseAlarm");

            // The flag comes back as a nullable bit. Every existing row gets NULL, not the value
            // it had before Up dropped the column.
            migrationBuilder.AddColumn<bool>(
                name: "IsNeutronEpdOnly",
                table: "SensorSettings",
                type: "bit",
                nullable: true);
        }
    }
}
