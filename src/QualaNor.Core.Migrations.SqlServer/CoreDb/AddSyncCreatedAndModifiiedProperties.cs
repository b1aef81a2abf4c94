/*
 * Reverses this migration's schema change by dropping four sync-tracking columns from each of 51
 * tables, which is 204 DropColumn operations in all. The four columns are DateSyncCreated,
 * DateSyncModified, SyncSourceCreatedId and SyncSourceModifiedId. EF Core calls Down when the
 * database is migrated back past this migration, and the MigrationBuilder it passes in only
 * records operations. The SQL Server provider then turns that list into ALTER TABLE statements and
 * runs them in the recorded order. Tables appear in descending name order, ignoring case, and each
 * one always lists its four columns in the same order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20220809163927_AddSyncCreatedAndModifiiedProperties")]
    public partial class AddSyncCreatedAndModifiiedProperties : Migration
    {
        /// <summary>
        /// Runs when this migration is reverted, for example by updating the database to an earlier
        /// migration. Each call adds one DropColumnOperation to the builder, and nothing reaches
        /// the database until the method returns and the collected list is turned into SQL.
        /// Dropping a column discards every value stored in it. Migrating forward again cannot
        /// bring back the sync dates or source ids removed here.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Table and column names are plain strings, checked only when the SQL runs. A
            // misspelling still compiles and fails only when Down executes, with SQL Server
            // reporting an invalid column or object name. No schema argument is passed, so each
            // table resolves in the connection's default schema. This is drop 1 of 204.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "ViewSettings");

            // On SQL Server, the provider's DROP COLUMN script first removes any default
            // constraint attached to the column. A column that was given a default value therefore
            // drops without a separate constraint operation.
            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "ViewSettings");

            // SQL Server refuses to drop a column while an index or foreign key still references
            // it. Any such object on SyncSourceCreatedId or SyncSourceModifiedId would have to be
            // dropped by an operation recorded ahead of this call.
            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "ViewSettings");

            // Closes the ViewSettings group: 1 table times 4 columns gives 4 of the 204 drops
            // done.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "ViewSettings");

            // The groups do not depend on one another. Reordering whole tables changes only the
            // order of the ALTER TABLE statements, not the final schema, as long as every drop
            // still succeeds.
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

            // UserQualifications is the third table, so its four calls are drops 9 to 12.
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

            // After the Tags group ends, 4 tables times 4 columns means 16 columns are gone.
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

            // The sync bookkeeping tables themselves, SyncOccurrences, SyncFailures and
            // SyncClients, lose the same four columns. After Down, no table named in this method
            // keeps any of them.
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

            // SyncFailures is table 6, and its calls are drops 21 to 24.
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

            // SyncClients is table 7, so drops 25 to 28 happen here.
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

            // SensorTypes starts the run of Sensor-prefixed tables. Descending order puts
            // SensorTypes before SensorSettings, and SensorSettings before Sensors.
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

            // Sensors is table 10. When its group ends, 10 times 4 gives 40 drops done.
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

            // SensorResultAmendments sorts before SensorResults in ascending order, which is why
            // it comes right after SensorResults in this descending list.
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

            // SensorReaders is table 13, covering drops 49 to 52.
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

            // ScopedSensorSettings and ScopedModules, tables 15 and 16, follow the Sensor-prefixed
            // run. Together they account for drops 57 to 64.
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

            // Roles is table 17. Once its group ends, 68 of the 204 drops are done.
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

            // QualificationTypes is table 19, and its calls are drops 73 to 76.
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

            // The Move-prefixed tables start here: MoveRecords, MovePromptValues, MovePrompts,
            // then MoveOperationRules, as tables 21 to 24.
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

            // MoveOperationRules is table 24, so its last call is drop 96.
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

            // Modules is table 25. When its group ends, 100 drops are done and 104 remain.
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

            // IssueReturnPrompts is table 26, covering drops 101 to 104.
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

            // Sorting ignores case here, so the lowercase-prefixed issuereturn_ tables fall
            // between IssueReturnPrompts and Facilities. The exact spelling, prefix included, goes
            // into the SQL unchanged as the table identifier.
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

            // issuereturn_Activities closes the issuereturn_ run as table 29, and its calls are
            // drops 113 to 116.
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

            // Facilities is table 30. After it, 120 columns are gone.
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

            // EventTriggers and EventTriggerCriteria are tables 31 and 32. Events follows as table
            // 33 because it sorts below both of them.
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

            // Endpoints is table 34, covering drops 133 to 136.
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

            // DoseLimits is table 35. When its group ends, 140 drops are done.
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

            // Departments is table 37, and its calls are drops 145 to 148.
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

            // DbEntityTags is table 38, so its four calls are drops 149 to 152.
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

            // Customers is table 40. After its group, 160 of the 204 drops are done.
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

            // ChangeHistory is table 42. It loses its sync columns like every other table, but
            // none of its other columns are touched here.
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

            // CapabilityRole and Capabilities are tables 43 and 44, and together they cover drops
            // 169 to 176.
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

            // The BatchMove tables are 45 to 47: BatchMoveRecords, BatchMoveCriteria, then
            // BatchMoveChecklists. BatchMoveRecords' group ends at 180 drops.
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

            // BatchMoveChecklists is table 47, so its calls are drops 185 to 188.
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

            // Addresses is table 48, covering drops 189 to 192.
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

            // ActivityQualificationType and ActivityIssueReturnPrompt are tables 49 and 50, and
            // their calls are drops 193 to 200.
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

            // AccessTokens sorts lowest and comes last as table 51. Its calls are drops 201 to
            // 204.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "AccessTokens");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "AccessTokens");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "AccessTokens");

            // This is the final drop, number 204. After Down completes, EF Core deletes this
            // migration's row from the migrations history table, so the migration counts as
            // unapplied and can be applied again later.
            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "AccessTokens");
        }
    }
}
