/*
 * Moves per-activity sensor thresholds into rows of the shared SensorSettings table, links each
 * activity to one settings row, then removes the old thresholds table. Up first copies the
 * type-prefixed EPD and RadEye columns into the shared threshold columns and drops the prefixed
 * ones. It then turns the name/value rows of issuereturn_ActivityThresholds into one
 * SensorSettings row per activity and sensor type, reusing the greatest threshold row ID as the
 * settings ID. Next it fills the new issuereturn_Activities.SensorSettingsId from those IDs and
 * adds the foreign key. The thresholds table is dropped last because every data statement before
 * it reads that table. Down reverses only the schema and runs no SQL, so the recreated columns and
 * table start without values.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220701162328_MigrateThresholdsToSettings")]
    public partial class MigrateThresholdsToSettings : Migration
    {
        /// <summary>
        ///     Migrate data where appropriate from activity thresholds table to sensor settings types
        ///     Remove activity thresholds table
        /// </summary>
        /// <param name="migrationBuilder"></param>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            /***** Copy EPD settings to new table *****/
            // Copy the existing EpdSettings row values into the shared threshold columns
            migrationBuilder.Sql(@"UPDATE [SensorSettings]
                SET 
                    [Hp10DoseAlarmThreshold] = [EpdSettings_Hp10DoseAlarmThreshold],
                    [Hp10DoseRateAlarmThreshold] = [EpdSettings_Hp10DoseRateAlarmThreshold],
                    [Hp10DoseRateWarningThreshold] = [EpdSettings_Hp10DoseRateWarningThreshold]
                WHERE 
                    [SensorSettingsType] = 'EpdSettings'");

            // Do the same for radeye settings
            migrationBuilder.Sql(@"UPDATE [SensorSettings]
                SET 
                    [Hp10DoseAlarmThreshold] = [RadEyeSettings_Hp10DoseAlarmThreshold],
                    [Hp10DoseRateAlarmThreshold] = [RadEyeSettings_Hp10DoseRateAlarmThreshold],
                    [Hp10DoseRateWarningThreshold] = [RadEyeSettings_Hp10DoseRateWarningThreshold]
                WHERE 
                    [SensorSettingsType] = 'RadEyeSettings'");


            // EpdSettings
            migrationBuilder.DropColumn("EpdSettings_Hp10DoseAlarmThreshold", "SensorSettings");
            // Each drop has to come after the UPDATE above that reads the column, because EF Core
            // runs migration operations in the order they are added; dropping first would make
            // that copy fail on a missing column.
            migrationBuilder.DropColumn("EpdSettings_Hp10DoseRateAlarmThreshold", "SensorSettings");
            // Rows of other settings types never had values in these prefixed columns set by the
            // copy, so dropping them only loses the EPD values already moved into the shared
            // columns.
            migrationBuilder.DropColumn("EpdSettings_Hp10DoseRateWarningThreshold", "SensorSettings");

            // RadEyeSettings
            migrationBuilder.DropColumn("RadEyeSettings_Hp10DoseAlarmThreshold", "SensorSettings");
            // The RadEye prefixed columns are dropped only after the RadEye copy has read them;
            // the inserts below write only the unprefixed columns.
            migrationBuilder.DropColumn("RadEyeSettings_Hp10DoseRateAlarmThreshold", "SensorSettings");
            // The inserts that follow build one settings row from many thresholds rows: GROUP BY
            // ActivityId plus MAX(CASE WHEN Name = ... THEN ThresholdValue END) picks each named
            // value, REPLACE strips double-quote characters and CONVERT casts the text. For
            // example, an EPD activity with rows (ID 1, Hp10DoseAlarmThreshold, "5") and (ID 3,
            // IsTelemetryEnabled, "1") gives a row with ID 3, Hp10DoseAlarmThreshold 5.0 and
            // IsTelemetryEnabled 1. A name with no row gives NULL, and text that cannot be
            // converted makes the statement fail. The sensor type is chosen by
            // SensorTypes.FullName, so thresholds rows under any other sensor name are not carried
            // over.
            migrationBuilder.DropColumn("RadEyeSettings_Hp10DoseRateWarningThreshold", "SensorSettings");


            /***** Convert activity thresholds into sensor settings - Requires raw updates/inserts as migrations are not able to access c# code *****/
            // Migrate EPD settings
            // Create an update sql script that creates a row in the sensor settings table for every defined EPD set of
            // settings
            // (This additionally truncates the ID's so that the ID's across activity settings are identical. This is
            // not necessary but it will remove any need to join off one, or the other)
            migrationBuilder.Sql(@"INSERT INTO [SensorSettings] (ID, DateCreated, SensorSettingsType, IsNeutronEpdOnly, Hp10DoseRateWarningThreshold, 
                    Hp10DoseAlarmThreshold, HpGPlusHpNDoseAlarmThreshold, IsTelemetryEnabled, 
                    Hp07Scalar, HpNScalar, Hp10DoseRateAlarmThreshold,
                    DateModified, IsDeleted)
                SELECT 
                    MAX(t.ID) AS ID,
                    GETUTCDATE() AS DateCreated, 
                    'EpdSettings' AS SensorSettingsType,
                    CONVERT(BIT, REPLACE(MAX(CASE WHEN t.[Name] = 'IsNeutronEpdOnly' THEN ThresholdValue END), '""', '')) AS 'IsNeutronEpdOnly',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateWarningThreshold' THEN ThresholdValue END), '""', '')) AS 'Hp10DoseRateWarningThreshold',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseAlarmThreshold' THEN ThresholdValue END), '""', '')) AS 'Hp10DoseAlarmThreshold',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'HpGPlusHpNDoseAlarmThreshold' THEN ThresholdValue END), '""', '')) AS 'HpGPlusHpNDoseAlarmThreshold',
                    CONVERT(BIT, REPLACE(MAX(CASE WHEN t.[Name] = 'IsTelemetryEnabled' THEN ThresholdValue END), '""', '')) AS 'IsTelemetryEnabled',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'Hp07Scalar' THEN ThresholdValue END), '""', '')) AS 'Hp07Scalar',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'HpNScalar' THEN ThresholdValue END), '""', '')) AS 'HpNScalar',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateAlarmThreshold' THEN ThresholdValue END), '""', '')) AS 'Hp10DoseRateAlarmThreshold',
                    GETUTCDATE() AS DateModified,
                    0 AS IsDeleted
                FROM [issuereturn_ActivityThresholds] as t
                LEFT JOIN [SensorTypes] as s ON SensorTypeId = s.ID
                WHERE s.FullName = 'Brimerel EPD'
                GROUP BY ActivityId");


            // RadEye                
            migrationBuilder.Sql(@"INSERT INTO [SensorSettings] (ID, DateCreated, SensorSettingsType,
                    Hp10DoseRateWarningThreshold, Hp10DoseAlarmThreshold, Hp10DoseRateAlarmThreshold,
                    DateModified, IsDeleted)
                SELECT 
                    MAX(t.ID) AS ID,
                    GETUTCDATE() AS DateCreated, 
                    'RadEyeSettings' AS SensorSettingsType,
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateWarningThreshold' THEN ThresholdValue END), '""', '')) AS 'Hp10DoseRateWarningThreshold',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseAlarmThreshold' THEN ThresholdValue END), '""', '')) AS 'Hp10DoseAlarmThreshold',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateAlarmThreshold' THEN ThresholdValue END), '""', '')) AS 'Hp10DoseRateAlarmThreshold',
                    GETUTCDATE() AS DateModified,
                    0 AS IsDeleted
                FROM [issuereturn_ActivityThresholds] as t
                LEFT JOIN [SensorTypes] as s ON SensorTypeId = s.ID
                WHERE s.FullName = 'RadEye'
                GROUP BY ActivityId");

            // RadFlash
            migrationBuilder.Sql(@"INSERT INTO [SensorSettings] (ID, DateCreated, SensorSettingsType,
                    Hp10DoseRateWarningThreshold, Hp10DoseAlarmThreshold, Hp10DoseRateAlarmThreshold,
                    DateModified, IsDeleted)
                SELECT 
                    MAX(t.ID) AS ID,
                    GETUTCDATE() AS DateCreated, 
                    'RadFlashSettings' AS SensorSettingsType,
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateWarningThreshold' THEN ThresholdValue END), '""', '')) AS 'Hp10DoseRateWarningThreshold',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseAlarmThreshold' THEN ThresholdValue END), '""', '')) AS 'Hp10DoseAlarmThreshold',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateAlarmThreshold' THEN ThresholdValue END), '""', '')) AS 'Hp10DoseRateAlarmThreshold',
                    GETUTCDATE() AS DateModified,
                    0 AS IsDeleted
                FROM [issuereturn_ActivityThresholds] as t
                LEFT JOIN [SensorTypes] as s ON SensorTypeId = s.ID
                WHERE s.FullName = 'RadFlash'
                GROUP BY ActivityId");

            // ADR1500
            migrationBuilder.Sql(@"INSERT INTO [SensorSettings] (ID, DateCreated, SensorSettingsType,
                    AlarmType, AlarmLevel, CalibrationFactor, RhCorrect,
                    DateModified, IsDeleted)
                SELECT 
                    MAX(t.ID) AS ID,
                    GETUTCDATE() AS DateCreated, 
                    'Adr1500Settings' AS SensorSettingsType,
                    CONVERT(INT, REPLACE(MAX(CASE WHEN t.[Name] = 'AlarmType' THEN ThresholdValue END), '""', '')) AS 'AlarmType',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'AlarmLevel' THEN ThresholdValue END), '""', '')) AS 'AlarmLevel',
                    CONVERT(FLOAT, REPLACE(MAX(CASE WHEN t.[Name] = 'CalibrationFactor' THEN ThresholdValue END), '""', '')) AS 'CalibrationFactor',
                    CONVERT(BIT, REPLACE(MAX(CASE WHEN t.[Name] = 'RhCorrect' THEN ThresholdValue END), '""', '')) AS 'RhCorrect',
                    GETUTCDATE() AS DateModified,
                    0 AS IsDeleted
                FROM [issuereturn_ActivityThresholds] as t
                LEFT JOIN [SensorTypes] as s ON SensorTypeId = s.ID
                WHERE s.FullName = 'ADR1500'
                GROUP BY ActivityId");


            /***** Done data migration - tear down standard migration structure *****/

            // Add SensorSettingsId column to activity
            migrationBuilder.AddColumn<Guid>(
                name: "SensorSettingsId",
                table: "issuereturn_Activities",
                type: "uniqueidentifier",
                nullable: true);

            // Create index
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_SensorSettingsId",
                table: "issuereturn_Activities",
                column: "SensorSettingsId",
                unique: true,
                filter: "[SensorSettingsId] IS NOT NULL");


            // Use sql script to update each activity to refer to the sensor settings record by the activity threshold ID
            // for every associated sensor type that matches
            migrationBuilder.Sql(@"UPDATE [issuereturn_Activities] 
                SET [SensorSettingsId] = t.ID
                FROM [issuereturn_Activities] as a
                RIGHT JOIN
                    (SELECT MAX(ID) AS ID, ActivityId
                    FROM [issuereturn_ActivityThresholds]
                    WHERE ID IN (SELECT ID FROM [SensorSettings])
                    GROUP BY ActivityId) AS t ON a.ID = t.ActivityId");

            // Create relationship
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Activities_SensorSettings_SensorSettingsId",
                table: "issuereturn_Activities",
                column: "SensorSettingsId",
                principalTable: "SensorSettings",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // Drop activity thresholds table
            migrationBuilder.DropTable(
                name: "issuereturn_ActivityThresholds");
        }

        /// <summary>
        /// Restores the schema from before Up in reverse order: first the activity link, then the
        /// prefixed columns, then the thresholds table. The SensorSettings rows that Up inserted
        /// are left in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key depends on SensorSettingsId, so it is removed before the index and
            // the column.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Activities_SensorSettings_SensorSettingsId",
                table: "issuereturn_Activities");

            // SQL Server will not drop a column that an index still uses, so the filtered unique
            // index must go before the column.
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Activities_SensorSettingsId",
                table: "issuereturn_Activities");

            // Dropping the column discards every activity's link to its settings row; the linked
            // SensorSettings rows themselves remain.
            migrationBuilder.DropColumn(
                name: "SensorSettingsId",
                table: "issuereturn_Activities");

            // Recreated as nullable float with no default, so existing SensorSettings rows get
            // NULL here; the values Up moved into Hp10DoseAlarmThreshold are not copied back.
            migrationBuilder.AddColumn<double>(
                name: "EpdSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            // Same shape as the column above; NULL for every existing row until written again.
            migrationBuilder.AddColumn<double>(
                name: "EpdSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            // The last EPD-prefixed column; all three EPD ones match the names that Up's first
            // UPDATE read from.
            migrationBuilder.AddColumn<double>(
                name: "EpdSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            // The RadEye-prefixed columns mirror the EPD ones and likewise start as NULL.
            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            // The last of the six prefixed columns that Up dropped.
            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings",
                type: "float",
                nullable: true);

            // The thresholds table is recreated empty: its rows were removed by Up's DropTable and
            // nothing rebuilds them from SensorSettings. ID, ActivityId and SensorTypeId are
            // required, while Name, ThresholdValue and Units are nullable free text, matching the
            // name/value layout that Up's inserts read.
            migrationBuilder.CreateTable(
                name: "issuereturn_ActivityThresholds",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ActivityId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SensorTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ThresholdValue = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Units = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Each thresholds row is keyed by its own ID; in Up the greatest of these per
                    // activity and sensor type became a SensorSettings ID.
                    table.PrimaryKey("PK_issuereturn_ActivityThresholds", x => x.ID);
                    // With Restrict, an activity that still has thresholds rows cannot be deleted
                    // until those rows are removed.
                    table.ForeignKey(
                        name: "FK_issuereturn_ActivityThresholds_issuereturn_Activities_ActivityId",
                        column: x => x.ActivityId,
                        principalTable: "issuereturn_Activities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Restrict likewise blocks deleting a sensor type while any thresholds row
                    // points at it.
                    table.ForeignKey(
                        name: "FK_issuereturn_ActivityThresholds_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Non-unique, so one activity may hold many thresholds rows, one per setting name and
            // sensor type, which is the shape Up groups by ActivityId.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_ActivityThresholds_ActivityId",
                table: "issuereturn_ActivityThresholds",
                column: "ActivityId");

            // Indexes the sensor type foreign key, the column that Up joins to SensorTypes to
            // choose each settings type.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_ActivityThresholds_SensorTypeId",
                table: "issuereturn_ActivityThresholds",
                column: "SensorTypeId");
        }
    }
}
