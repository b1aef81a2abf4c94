/*
 * Removes four sync-tracking columns (DateSyncCreated, DateSyncModified, SyncSourceCreatedId and
 * SyncSourceModifiedId) from each of 51 tables in the core SQLite database, which is 204
 * DropColumn operations in all. EF Core calls Down when the database is migrated back to a point
 * before this migration. The calls only record operations on the MigrationBuilder; the provider
 * turns them into SQL afterwards, in the order they were added. Tables are visited in reverse
 * alphabetical order of their names, ignoring case, from ViewSettings down to AccessTokens. Every
 * table gets the same four names in the same order, and no drop depends on another.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddSyncCreatedAndModifiiedProperties : Migration
    {
        /// <summary>
        /// Takes no input beyond the builder and returns nothing; its whole effect is the list of
        /// drop operations it appends. Any values held in these columns are thrown away with them,
        /// and nothing here copies them elsewhere, so migrating down and then up again does not
        /// bring the old values back. The names are plain strings and must match the existing
        /// column and table names, because the builder does not check them against anything while
        /// it records them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // First table, operations 1 to 4 of 204. Each block follows one pattern: the two Date
            // columns first, then the two SyncSource Id columns, with the Created column ahead of
            // the Modified one in each pair.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "ViewSettings");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "ViewSettings");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "ViewSettings");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ViewSettings");

            // Second table, operations 5 to 8. Each call names its table again rather than sharing
            // a variable, so a typo in one table argument affects only that single drop.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Users");

            // Operations 9 to 12. In the reverse ordering UserQualifications comes after Users
            // because, once the names match up to "User", "s" sorts below "Q" when case is
            // ignored.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "UserQualifications");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "UserQualifications");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "UserQualifications");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "UserQualifications");

            // Operations 13 to 16. When this block is compared with any other, only the table
            // argument changes, and that makes a missing or misspelled column name easy to spot.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Tags");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Tags");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Tags");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Tags");

            // Operations 17 to 20. The tables whose names start with "Sync" lose these columns
            // exactly like every other table; nothing in this method treats them differently.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SyncOccurrences");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "SyncOccurrences");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "SyncOccurrences");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SyncOccurrences");

            // Operations 21 to 24, with the same four names as every other block.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SyncFailures");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "SyncFailures");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "SyncFailures");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SyncFailures");

            // Operations 25 to 28, the last of the three tables whose names begin with "Sync".
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SyncClients");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "SyncClients");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "SyncClients");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SyncClients");

            // Operations 29 to 32. The Sensor-prefixed tables start here and run through
            // SensorMoveCriteria, in descending order of name.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SensorTypes");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "SensorTypes");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "SensorTypes");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorTypes");

            // Operations 33 to 36. SensorSettings comes before Sensors because, in descending
            // order, a longer name sorts ahead of a shorter one that is its prefix.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorSettings");

            // Operations 37 to 40, with Sensors placed between SensorSettings and SensorResults.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Sensors");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Sensors");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Sensors");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Sensors");

            // Operations 41 to 44. Depending on the SQLite version and the provider, a column drop
            // may be done by rebuilding the table, which copies every row, so the time taken here
            // grows with the number of stored results.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorResults");

            // Operations 45 to 48, with the same four names and the same order as the other Sensor
            // tables.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SensorResultAmendments");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "SensorResultAmendments");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "SensorResultAmendments");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorResultAmendments");

            // Operations 49 to 52.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SensorReaders");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "SensorReaders");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "SensorReaders");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorReaders");

            // Operations 53 to 56, the last of the Sensor-prefixed tables in this ordering.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SensorMoveCriteria");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "SensorMoveCriteria");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "SensorMoveCriteria");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorMoveCriteria");

            // Operations 57 to 60. The two Scoped tables follow, with ScopedSensorSettings ahead
            // of ScopedModules because "S" sorts above "M".
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "ScopedSensorSettings");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "ScopedSensorSettings");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "ScopedSensorSettings");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ScopedSensorSettings");

            // Operations 61 to 64.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "ScopedModules");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "ScopedModules");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "ScopedModules");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ScopedModules");

            // Operations 65 to 68. The groups are independent, so putting a block in a different
            // place would change only the order of the generated statements, not which columns are
            // left in the end.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Roles");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Roles");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Roles");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Roles");

            // Operations 69 to 72.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "ReportDefinitions");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "ReportDefinitions");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "ReportDefinitions");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ReportDefinitions");

            // Operations 73 to 76.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "QualificationTypes");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "QualificationTypes");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "QualificationTypes");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "QualificationTypes");

            // Operations 77 to 80.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "NotificationTargets");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "NotificationTargets");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "NotificationTargets");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "NotificationTargets");

            // Operations 81 to 84. The Move-prefixed tables start here, with MoveRecords first
            // because "R" is the highest following letter among them.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "MoveRecords");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "MoveRecords");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "MoveRecords");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "MoveRecords");

            // Operations 85 to 88. MovePromptValues comes before MovePrompts by the same
            // longer-name-first rule that puts SensorSettings before Sensors.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "MovePromptValues");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "MovePromptValues");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "MovePromptValues");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "MovePromptValues");

            // Operations 89 to 92.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "MovePrompts");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "MovePrompts");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "MovePrompts");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "MovePrompts");

            // Operations 93 to 96, the last Move-prefixed table.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "MoveOperationRules");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "MoveOperationRules");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "MoveOperationRules");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "MoveOperationRules");

            // Operations 97 to 100, which completes the 25th table, just under half of the 51.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Modules");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Modules");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Modules");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Modules");

            // Operations 101 to 104. IssueReturnPrompts is written in PascalCase, while the three
            // tables after it use a lowercase prefix with an underscore.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "IssueReturnPrompts");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "IssueReturnPrompts");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "IssueReturnPrompts");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "IssueReturnPrompts");

            // Operations 105 to 108. The table name is passed exactly as written, lowercase prefix
            // and underscore included; it sits here because the ordering ignores case, which puts
            // it after IssueReturnPrompts.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "issuereturn_Zones");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "issuereturn_Zones");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "issuereturn_Zones");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Zones");

            // Operations 109 to 112, the second of the three underscore-prefixed tables.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "issuereturn_Records");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "issuereturn_Records");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "issuereturn_Records");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Records");

            // Operations 113 to 116, the last underscore-prefixed table. After this block the
            // ordering goes back to PascalCase names, starting with Facilities.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "issuereturn_Activities");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "issuereturn_Activities");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "issuereturn_Activities");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "issuereturn_Activities");

            // Operations 117 to 120.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Facilities");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Facilities");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Facilities");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Facilities");

            // Operations 121 to 124. The three Event tables come in the order EventTriggers,
            // EventTriggerCriteria, Events: "Triggers" sorts above "TriggerCriteria" at the letter
            // after "Trigger", and "Events" sorts lowest of the three.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "EventTriggers");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "EventTriggers");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "EventTriggers");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "EventTriggers");

            // Operations 125 to 128.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "EventTriggerCriteria");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "EventTriggerCriteria");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "EventTriggerCriteria");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "EventTriggerCriteria");

            // Operations 129 to 132, the last of the Event tables.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Events");

            // Operations 133 to 136.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Endpoints");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Endpoints");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Endpoints");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Endpoints");

            // Operations 137 to 140.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "DoseLimits");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "DoseLimits");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "DoseLimits");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "DoseLimits");

            // Operations 141 to 144.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "DisplaySettings");

            // Operations 145 to 148.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Departments");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Departments");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Departments");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Departments");

            // Operations 149 to 152. This table name starts with "Db" and is otherwise handled
            // like any other table.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "DbEntityTags");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "DbEntityTags");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "DbEntityTags");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "DbEntityTags");

            // Operations 153 to 156. CustomResources comes ahead of Customers because, after
            // "Custom", "R" sorts above "e" when case is ignored.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "CustomResources");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "CustomResources");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "CustomResources");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "CustomResources");

            // Operations 157 to 160.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Customers");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Customers");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Customers");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Customers");

            // Operations 161 to 164.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Companies");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Companies");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Companies");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Companies");

            // Operations 165 to 168. This table keeps a singular name, and the string must stay as
            // written to match the table.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "ChangeHistory");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "ChangeHistory");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "ChangeHistory");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ChangeHistory");

            // Operations 169 to 172. CapabilityRole sorts above Capabilities at the ninth letter,
            // where "y" is compared with "i".
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "CapabilityRole");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "CapabilityRole");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "CapabilityRole");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "CapabilityRole");

            // Operations 173 to 176.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Capabilities");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Capabilities");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Capabilities");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Capabilities");

            // Operations 177 to 180. The three BatchMove tables follow in descending order:
            // Records, Criteria, Checklists.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "BatchMoveRecords");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "BatchMoveRecords");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "BatchMoveRecords");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "BatchMoveRecords");

            // Operations 181 to 184.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "BatchMoveCriteria");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "BatchMoveCriteria");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "BatchMoveCriteria");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "BatchMoveCriteria");

            // Operations 185 to 188, the last BatchMove table.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "BatchMoveChecklists");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "BatchMoveChecklists");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "BatchMoveChecklists");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "BatchMoveChecklists");

            // Operations 189 to 192.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "Addresses");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "Addresses");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "Addresses");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "Addresses");

            // Operations 193 to 196. ActivityQualificationType sorts above
            // ActivityIssueReturnPrompt because "Q" is higher than "I".
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "ActivityQualificationType");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "ActivityQualificationType");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "ActivityQualificationType");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ActivityQualificationType");

            // Operations 197 to 200.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ActivityIssueReturnPrompt");

            // Last table, operations 201 to 204. Once these are recorded, none of the 51 tables
            // still has any of the four sync columns.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "AccessTokens");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "AccessTokens");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "AccessTokens");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "AccessTokens");
        }
    }
}
