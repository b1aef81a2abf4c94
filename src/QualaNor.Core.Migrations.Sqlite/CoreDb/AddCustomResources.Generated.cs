/*
 * Makes a broad schema change in one step. Up clears stored defaults on two existing columns and
 * adds EPD threshold columns to SensorSettings and display options to DisplaySettings. It retypes
 * the key columns of two link tables to BLOB, creates four tables with BLOB IDs, then indexes the
 * link tables and adds their foreign keys. The new tables are created before the foreign keys that
 * point at them. Down drops those foreign keys first, then the tables, indexes and columns, and
 * finally restores the old defaults and column types. SQLite cannot change a column's type or
 * default in place, so EF Core's SQLite provider performs these alterations by rebuilding the
 * affected table.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddCustomResources : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column stays a non-null INTEGER, but its stored default of false is removed.
            // After this, an insert that omits IsAutoTrimEnabled fails the NOT NULL rule instead
            // of storing false. Down puts the default back.
            migrationBuilder.AlterColumn<bool>(
                name: "IsAutoTrimEnabled",
                table: "SensorTypes",
                type: "INTEGER",
                nullable: false,
                oldClrType: typeof(bool),
                oldType: "INTEGER",
                oldDefaultValue: false);

            // The three dose threshold columns are nullable REALs. Existing sensor settings rows
            // get NULL, meaning no threshold is stored rather than a threshold of zero.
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

            // Period on DoseLimits loses its stored default of 0 in the same way, so inserts must
            // now supply a value.
            migrationBuilder.AlterColumn<int>(
                name: "Period",
                table: "DoseLimits",
                type: "INTEGER",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "INTEGER",
                oldDefaultValue: 0);

            // The two unit columns are nullable text, so existing display settings simply get
            // NULL.
            migrationBuilder.AddColumn<string>(
                name: "CountRateUnit",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: true);

            // This column and the other non-null integer columns added to DisplaySettings use a
            // default of 0. SQLite needs a value for existing rows when a NOT NULL column is
            // added, so every existing row starts at 0, for example a brightness of 0 percent.
            migrationBuilder.AddColumn<int>(
                name: "DisplayBrightnessPercent",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "DisplayIdleBrightnessPercent",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // A TimeSpan is stored as TEXT and is nullable, so existing rows carry no idle
            // timeout.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "DisplayIdleTimeout",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: true);

            // Existing rows start with brightness control turned off, because the default is
            // false.
            migrationBuilder.AddColumn<bool>(
                name: "IsBrightnessControlEnabled",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<string>(
                name: "RadioactivityUnit",
                table: "DisplaySettings",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "TelemetryFilterMode",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "TelemetrySignalStrengthFilter",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // Both columns of ActivityQualificationType change from TEXT to BLOB. This makes them
            // the same type as the BLOB ID columns of QualificationTypes and
            // issuereturn_Activities, which the foreign keys added later point at. Down changes
            // them back to TEXT.
            migrationBuilder.AlterColumn<byte[]>(
                name: "RequiredQualificationTypesID",
                table: "ActivityQualificationType",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ActivitiesID",
                table: "ActivityQualificationType",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT");

            // Both columns of ActivityIssueReturnPrompt change from a 64-bit INTEGER to BLOB, for
            // the same reason: they are later tied to BLOB IDs. Down returns them to INTEGER.
            migrationBuilder.AlterColumn<byte[]>(
                name: "IssueReturnPromptsID",
                table: "ActivityIssueReturnPrompt",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(long),
                oldType: "INTEGER");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ActivitiesID",
                table: "ActivityIssueReturnPrompt",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(long),
                oldType: "INTEGER");

            // Unlike the tables in the other migrations here, these four tables give DateCreated
            // no default. Every insert must therefore supply it, because the column is NOT NULL.
            migrationBuilder.CreateTable(
                name: "CustomResources",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Key = table.Column<string>(type: "TEXT", nullable: true),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CustomResources", x => x.ID);
                });

            // IssueReturnPrompts must exist before the foreign key from ActivityIssueReturnPrompt
            // is added further down.
            migrationBuilder.CreateTable(
                name: "IssueReturnPrompts",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsShownToAllElectronicIssue = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Text = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_IssueReturnPrompts", x => x.ID);
                });

            // ExpirationPeriodInMonths is a nullable integer, so a qualification type can have no
            // expiry period recorded.
            migrationBuilder.CreateTable(
                name: "QualificationTypes",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Code = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    ExpirationPeriodInMonths = table.Column<int>(type: "INTEGER", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsRequiredForAllElectronicIssue = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_QualificationTypes", x => x.ID);
                });

            // Each row links one user to one qualification type. Both TypeId and DateQualified are
            // required, so a qualification cannot be stored without its type or date.
            migrationBuilder.CreateTable(
                name: "UserQualifications",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateQualified = table.Column<string>(type: "TEXT", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    TypeId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    UserId = table.Column<byte[]>(type: "BLOB", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_UserQualifications", x => x.ID);
                    // Restrict stops a qualification type or a user from being deleted while a
                    // UserQualifications row still references it.
                    table.ForeignKey(
                        name: "FK_UserQualifications_QualificationTypes_TypeId",
                        column: x => x.TypeId,
                        principalTable: "QualificationTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_UserQualifications_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // The index covers only the second column of each link table. The ActivitiesID columns
            // are not indexed in this migration.
            migrationBuilder.CreateIndex(
                name: "IX_ActivityQualificationType_RequiredQualificationTypesID",
                table: "ActivityQualificationType",
                column: "RequiredQualificationTypesID");

            migrationBuilder.CreateIndex(
                name: "IX_ActivityIssueReturnPrompt_IssueReturnPromptsID",
                table: "ActivityIssueReturnPrompt",
                column: "IssueReturnPromptsID");

            // Key is unique, so a second resource with the same Key is rejected. SQLite treats
            // NULLs as distinct in a unique index, so several rows with a NULL Key are still
            // allowed.
            migrationBuilder.CreateIndex(
                name: "IX_CustomResources_Key",
                table: "CustomResources",
                column: "Key",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_UserQualifications_TypeId",
                table: "UserQualifications",
                column: "TypeId");

            migrationBuilder.CreateIndex(
                name: "IX_UserQualifications_UserId",
                table: "UserQualifications",
                column: "UserId");

            // These foreign keys are added only after the columns were retyped to BLOB and the
            // referenced tables were created. Rows already in the link tables must match existing
            // principal IDs.
            migrationBuilder.AddForeignKey(
                name: "FK_ActivityIssueReturnPrompt_IssueReturnPrompts_IssueReturnPromptsID",
                table: "ActivityIssueReturnPrompt",
                column: "IssueReturnPromptsID",
                principalTable: "IssueReturnPrompts",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // issuereturn_Activities is not created here, so it must already exist with a BLOB ID
            // column for this key to apply.
            migrationBuilder.AddForeignKey(
                name: "FK_ActivityIssueReturnPrompt_issuereturn_Activities_ActivitiesID",
                table: "ActivityIssueReturnPrompt",
                column: "ActivitiesID",
                principalTable: "issuereturn_Activities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_ActivityQualificationType_QualificationTypes_RequiredQualificationTypesID",
                table: "ActivityQualificationType",
                column: "RequiredQualificationTypesID",
                principalTable: "QualificationTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_ActivityQualificationType_issuereturn_Activities_ActivitiesID",
                table: "ActivityQualificationType",
                column: "ActivitiesID",
                principalTable: "issuereturn_Activities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The four foreign keys are dropped before any table, so none still points at
            // IssueReturnPrompts or QualificationTypes when those tables are removed.
            migrationBuilder.DropForeignKey(
                name: "FK_ActivityIssueReturnPrompt_IssueReturnPrompts_IssueReturnPromptsID",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropForeignKey(
                name: "FK_ActivityIssueReturnPrompt_issuereturn_Activities_ActivitiesID",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropForeignKey(
                name: "FK_ActivityQualificationType_QualificationTypes_RequiredQualificationTypesID",
                table: "ActivityQualificationType");

            migrationBuilder.DropForeignKey(
                name: "FK_ActivityQualificationType_issuereturn_Activities_ActivitiesID",
                table: "ActivityQualificationType");

            // Dropping these tables deletes all their rows. Nothing in Down preserves them.
            migrationBuilder.DropTable(
                name: "CustomResources");

            migrationBuilder.DropTable(
                name: "IssueReturnPrompts");

            // UserQualifications has its own foreign key to QualificationTypes, so it is dropped
            // before that table.
            migrationBuilder.DropTable(
                name: "UserQualifications");

            migrationBuilder.DropTable(
                name: "QualificationTypes");

            // The link-table indexes are dropped here, after the tables above have already been
            // removed.
            migrationBuilder.DropIndex(
                name: "IX_ActivityQualificationType_RequiredQualificationTypesID",
                table: "ActivityQualificationType");

            migrationBuilder.DropIndex(
                name: "IX_ActivityIssueReturnPrompt_IssueReturnPromptsID",
                table: "ActivityIssueReturnPrompt");

            // The removed columns lose their values, and the earlier migrations' state is restored
            // without them.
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
                name: "CountRateUnit",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "DisplayBrightnessPercent",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "DisplayIdleBrightnessPercent",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "DisplayIdleTimeout",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "IsBrightnessControlEnabled",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "RadioactivityUnit",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "TelemetryFilterMode",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "TelemetrySignalStrengthFilter",
                table: "DisplaySettings");

            // The false default for IsAutoTrimEnabled and the 0 default for Period are restored,
            // undoing the Up step that cleared them.
            migrationBuilder.AlterColumn<bool>(
                name: "IsAutoTrimEnabled",
                table: "SensorTypes",
                type: "INTEGER",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "INTEGER");

            migrationBuilder.AlterColumn<int>(
                name: "Period",
                table: "DoseLimits",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "INTEGER");

            // The ActivityQualificationType columns return to TEXT, the type they had before Up.
            // By now their foreign keys have already been dropped.
            migrationBuilder.AlterColumn<string>(
                name: "RequiredQualificationTypesID",
                table: "ActivityQualificationType",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");

            migrationBuilder.AlterColumn<string>(
                name: "ActivitiesID",
                table: "ActivityQualificationType",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");

            // The ActivityIssueReturnPrompt columns return to a 64-bit INTEGER, mirroring the BLOB
            // conversion that Up performed.
            migrationBuilder.AlterColumn<long>(
                name: "IssueReturnPromptsID",
                table: "ActivityIssueReturnPrompt",
                type: "INTEGER",
                nullable: false,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");

            migrationBuilder.AlterColumn<long>(
                name: "ActivitiesID",
                table: "ActivityIssueReturnPrompt",
                type: "INTEGER",
                nullable: false,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");
        }
    }
}
