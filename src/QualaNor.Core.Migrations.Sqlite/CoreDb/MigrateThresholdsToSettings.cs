/*
 * Reshapes the sensor settings data of the core SQLite database when Entity Framework Core applies
 * it. Up first folds two sets of type-prefixed threshold columns of SensorSettings into shared
 * columns. It then pivots the name/value rows of issuereturn_ActivityThresholds into typed
 * SensorSettings rows, one per activity and sensor type, and links activities to them through a
 * new SensorSettingsId column. The steps depend on order: values are copied before their columns
 * are dropped, the new settings rows reuse threshold IDs so a later update can match them back to
 * activities, and the thresholds table is dropped only after that update. Down restores the
 * earlier schema but moves no data back.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20220701162652_MigrateThresholdsToSettings")]
    public partial class MigrateThresholdsToSettings : Migration
    {
        /// <summary>
        /// The operations run in the order they are added, so moving a drop above the statement
        /// that reads its data would lose that data.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only rows whose discriminator is 'EpdSettings' take values from the EpdSettings_
            // columns, so rows of other types keep whatever the shared columns already held; this
            // must precede the DropColumn calls below.
            migrationBuilder.Sql(@"UPDATE [SensorSettings]
                SET 
                    [Hp10DoseAlarmThreshold] = [EpdSettings_Hp10DoseAlarmThreshold],
                    [Hp10DoseRateAlarmThreshold] = [EpdSettings_Hp10DoseRateAlarmThreshold],
                    [Hp10DoseRateWarningThreshold] = [EpdSettings_Hp10DoseRateWarningThreshold]
                WHERE 
                    [SensorSettingsType] = 'EpdSettings'");

            // Same copy for the other prefixed group; the two UPDATEs touch disjoint rows because
            // each filters on a different discriminator value, so their order relative to each
            // other does not matter.
            migrationBuilder.Sql(@"UPDATE [SensorSettings]
                SET 
                    [Hp10DoseAlarmThreshold] = [RadEyeSettings_Hp10DoseAlarmThreshold],
                    [Hp10DoseRateAlarmThreshold] = [RadEyeSettings_Hp10DoseRateAlarmThreshold],
                    [Hp10DoseRateWarningThreshold] = [RadEyeSettings_Hp10DoseRateWarningThreshold]
                WHERE 
                    [SensorSettingsType] = 'RadEyeSettings'");

            // The six prefixed columns are dropped only after both copies above, since their
            // values now live in the shared Hp10 columns.
            migrationBuilder.DropColumn(
                name: "EpdSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "EpdSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "EpdSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "RadEyeSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "RadEyeSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "RadEyeSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings");

            // Pivots the name/value threshold rows into one settings row per ActivityId for the
            // sensor type named in the WHERE. Within a group, MAX(CASE WHEN Name = X THEN
            // ThresholdValue END) yields the value of the row named X, because the other rows give
            // NULL and MAX skips NULLs; if two rows share a name, the larger text wins. REPLACE
            // strips double-quote characters before the test or CAST (the doubled quote in the
            // verbatim string is one quote in SQL). Example: rows ('Hp10DoseAlarmThreshold',
            // '"5.0"') and ('IsTelemetryEnabled', '"True"') give 5.0 and 1, and a missing name
            // gives NULL for a REAL column and 0 for a flag.
            migrationBuilder.Sql(@"INSERT INTO [SensorSettings] (ID, DateCreated, SensorSettingsType, IsNeutronEpdOnly, Hp10DoseRateWarningThreshold, 
                    Hp10DoseAlarmThreshold, HpGPlusHpNDoseAlarmThreshold, IsTelemetryEnabled, 
                    Hp07Scalar, HpNScalar, Hp10DoseRateAlarmThreshold,
                    DateModified, IsDeleted)
                SELECT 
                    MAX(t.ID) AS ID,
                    CURRENT_TIMESTAMP AS DateCreated, 
                    'EpdSettings' AS SensorSettingsType,
                    CASE WHEN LOWER(REPLACE(MAX(CASE WHEN t.[Name] = 'IsNeutronEpdOnly' THEN ThresholdValue END), '""', '')) = 'true' THEN 1 ELSE 0 END AS 'IsNeutronEpdOnly',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateWarningThreshold' THEN ThresholdValue END), '""', '') AS REAL) AS 'Hp10DoseRateWarningThreshold',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseAlarmThreshold' THEN ThresholdValue END), '""', '') AS REAL) AS 'Hp10DoseAlarmThreshold',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'HpGPlusHpNDoseAlarmThreshold' THEN ThresholdValue END), '""', '') AS REAL) AS 'HpGPlusHpNDoseAlarmThreshold',
                    CASE WHEN LOWER(REPLACE(MAX(CASE WHEN t.[Name] = 'IsTelemetryEnabled' THEN ThresholdValue END), '""', '')) = 'true' THEN 1 ELSE 0 END AS 'IsTelemetryEnabled',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'Hp07Scalar' THEN ThresholdValue END), '""', '') AS REAL) AS 'Hp07Scalar',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'HpNScalar' THEN ThresholdValue END), '""', '') AS REAL) AS 'HpNScalar',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateAlarmThreshold' THEN ThresholdValue END), '""', '') AS REAL) AS 'Hp10DoseRateAlarmThreshold',
                    CURRENT_TIMESTAMP AS DateModified,
                    0 AS IsDeleted
                FROM [issuereturn_ActivityThresholds] as t
                LEFT JOIN [SensorTypes] as s ON SensorTypeId = s.ID
                WHERE s.FullName = 'Brimerel EPD'
                GROUP BY ActivityId");

            // Same pivot for a sensor type with only the three Hp10 values, so the other settings
            // columns are not set by this statement. In all four inserts, MAX(t.ID) gives the new
            // row the ID of one of its threshold rows, which the activity update below finds
            // through its ID IN (SELECT ID FROM SensorSettings) filter. The WHERE on s.FullName
            // discards rows whose LEFT JOIN found no sensor type, so the join acts as an inner
            // join.
            migrationBuilder.Sql(@"INSERT INTO [SensorSettings] (ID, DateCreated, SensorSettingsType,
                    Hp10DoseRateWarningThreshold, Hp10DoseAlarmThreshold, Hp10DoseRateAlarmThreshold,
                    DateModified, IsDeleted)
                SELECT 
                    MAX(t.ID) AS ID,
                    CURRENT_TIMESTAMP AS DateCreated, 
                    'RadEyeSettings' AS SensorSettingsType,
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateWarningThreshold' THEN ThresholdValue END), '""', '') AS REAL) AS 'Hp10DoseRateWarningThreshold',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseAlarmThreshold' THEN ThresholdValue END), '""', '') AS REAL) AS 'Hp10DoseAlarmThreshold',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateAlarmThreshold' THEN ThresholdValue END), '""', '') AS REAL) AS 'Hp10DoseRateAlarmThreshold',
                    CURRENT_TIMESTAMP AS DateModified,
                    0 AS IsDeleted
                FROM [issuereturn_ActivityThresholds] as t
                LEFT JOIN [SensorTypes] as s ON SensorTypeId = s.ID
                WHERE s.FullName = 'RadEye'
                GROUP BY ActivityId");

            // Identical to the previous insert except for the discriminator value and the FullName
            // filter. An activity with thresholds under both sensor types gets one settings row
            // from each insert, with different IDs, because the IDs come from disjoint sets of
            // threshold rows.
            migrationBuilder.Sql(@"INSERT INTO [SensorSettings] (ID, DateCreated, SensorSettingsType,
                    Hp10DoseRateWarningThreshold, Hp10DoseAlarmThreshold, Hp10DoseRateAlarmThreshold,
                    DateModified, IsDeleted)
                SELECT 
                    MAX(t.ID) AS ID,
                    CURRENT_TIMESTAMP AS DateCreated, 
                    'RadFlashSettings' AS SensorSettingsType,
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateWarningThreshold' THEN ThresholdValue END), '""', '') AS REAL) AS 'Hp10DoseRateWarningThreshold',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseAlarmThreshold' THEN ThresholdValue END), '""', '') AS REAL) AS 'Hp10DoseAlarmThreshold',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'Hp10DoseRateAlarmThreshold' THEN ThresholdValue END), '""', '') AS REAL) AS 'Hp10DoseRateAlarmThreshold',
                    CURRENT_TIMESTAMP AS DateModified,
                    0 AS IsDeleted
                FROM [issuereturn_ActivityThresholds] as t
                LEFT JOIN [SensorTypes] as s ON SensorTypeId = s.ID
                WHERE s.FullName = 'RadFlash'
                GROUP BY ActivityId");

            // AlarmType is cast to INT rather than REAL. RhCorrect uses the same quote-stripped,
            // case-insensitive 'true' test as the flags above, so 'TRUE' or '"true"' become 1 and
            // anything else, including a missing row, becomes 0.
            migrationBuilder.Sql(@"INSERT INTO [SensorSettings] (ID, DateCreated, SensorSettingsType,
                    AlarmType, AlarmLevel, CalibrationFactor, RhCorrect,
                    DateModified, IsDeleted)
                SELECT 
                    MAX(t.ID) AS ID,
                    CURRENT_TIMESTAMP AS DateCreated, 
                    'Adr1500Settings' AS SensorSettingsType,
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'AlarmType' THEN ThresholdValue END), '""', '') AS INT) AS 'AlarmType',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'AlarmLevel' THEN ThresholdValue END), '""', '') AS REAL) AS 'AlarmLevel',
                    CAST(REPLACE(MAX(CASE WHEN t.[Name] = 'CalibrationFactor' THEN ThresholdValue END), '""', '') AS REAL) AS 'CalibrationFactor',
                    CASE WHEN LOWER(REPLACE(MAX(CASE WHEN t.[Name] = 'RhCorrect' THEN ThresholdValue END), '""', ''))  = 'true' THEN 1 ELSE 0 END AS 'RhCorrect',
                    CURRENT_TIMESTAMP AS DateModified,
                    0 AS IsDeleted
                FROM [issuereturn_ActivityThresholds] as t
                LEFT JOIN [SensorTypes] as s ON SensorTypeId = s.ID
                WHERE s.FullName = 'ADR1500'
                GROUP BY ActivityId");

            // Nullable, so activities that had no threshold rows, and therefore no settings row,
            // can stay unlinked.
            migrationBuilder.AddColumn<byte[]>(
                name: "SensorSettingsId",
                table: "issuereturn_Activities",
                type: "BLOB",
                nullable: true);

            // Unique, so one settings row can back at most one activity; SQLite lets several rows
            // hold NULL under a unique index, so unlinked activities do not collide.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_SensorSettingsId",
                table: "issuereturn_Activities",
                column: "SensorSettingsId",
                unique: true);

            // Recomputes MAX(ID) per ActivityId over the thresholds the inserts turned into settings
            // rows, so each activity points at the settings row built from its own thresholds. This
            // must run before the thresholds table is dropped.
            migrationBuilder.Sql(@"UPDATE [issuereturn_Activities] as a
                SET SensorSettingsId = t.ID
                FROM 
                    (SELECT MAX(ID) AS ID, ActivityId
                    FROM [issuereturn_ActivityThresholds]
                    WHERE ID IN (SELECT ID FROM [SensorSettings])
                    GROUP BY ActivityId ) as t
                WHERE t.ActivityId = a.ID");

            // Added after the update above has filled SensorSettingsId. With Restrict, the
            // database refuses to delete a settings row while an activity still references it.
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Activities_SensorSettings_SensorSettingsId",
                table: "issuereturn_Activities",
                column: "SensorSettingsId",
                principalTable: "SensorSettings",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // Dropped last because the ID-matching update above still reads this table; after this
            // point the converted values exist only in SensorSettings.
            migrationBuilder.DropTable(
                name: "issuereturn_ActivityThresholds");
        }

        /// <summary>
        /// Reverses Up's schema changes in the opposite order but copies no values. The recreated
        /// prefixed columns and thresholds table come back empty, and the settings rows that Up
        /// inserted remain in SensorSettings.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key and the index both depend on SensorSettingsId, so they are removed
            // before the column is dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Activities_SensorSettings_SensorSettingsId",
                table: "issuereturn_Activities");

            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Activities_SensorSettingsId",
                table: "issuereturn_Activities");

            migrationBuilder.DropColumn(
                name: "SensorSettingsId",
                table: "issuereturn_Activities");

            // The six prefixed columns are recreated as nullable REAL, so existing rows get NULL
            // in them.
            migrationBuilder.AddColumn<double>(
                name: "EpdSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "EpdSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "EpdSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);
                
            // Recreates the thresholds table with free-text ThresholdValue and Value columns, the
            // text that Up parsed with REPLACE and CAST.
            migrationBuilder.CreateTable(
                name: "issuereturn_ActivityThresholds",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ActivityId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SensorTypeId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ThresholdValue = table.Column<string>(type: "TEXT", nullable: true),
                    Value = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_issuereturn_ActivityThresholds", x => x.ID);
                    // Both foreign keys use Restrict, so an activity or sensor type cannot be
                    // deleted while threshold rows point at it.
                    table.ForeignKey(
                        name: "FK_issuereturn_ActivityThresholds_issuereturn_Activities_ActivityId",
                        column: x => x.ActivityId,
                        principalTable: "issuereturn_Activities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_issuereturn_ActivityThresholds_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Non-unique indexes on the two foreign-key columns, since one activity or sensor type
            // can have many threshold rows.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_ActivityThresholds_ActivityId",
                table: "issuereturn_ActivityThresholds",
                column: "ActivityId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_ActivityThresholds_SensorTypeId",
                table: "issuereturn_ActivityThresholds",
                column: "SensorTypeId");
        }
    }
}
