/*
 * Adds a single-column, non-unique index on the DateSyncModified column of each of 52 tables in
 * the CoreDbContext schema, and removes those same 52 indexes on rollback. Up issues one
 * CreateIndex per table and Down issues one DropIndex per table, covering the same tables in the
 * same order with matching index names. No index depends on another, so the order inside each
 * method carries no meaning; only the pairing of name and table between Up and Down matters. EF
 * Core tooling finds this class through its DbContext and Migration attributes and runs Up or Down
 * when the database moves forward past, or back across, this migration.
 */
#nullable disable

using QualaNor.Core.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20221020075918_AddISyncableEntityIndexes")]
    public partial class AddISyncableEntityIndexes : Migration
    {
        /// <summary>
        /// Runs when the database is updated to this migration or a later one. No clustered, unique
        /// or filter option is passed to any call, so each index takes SQL Server's default
        /// nonclustered, non-unique form and rows may freely share a DateSyncModified value. A
        /// query that filters a table by a range of DateSyncModified, or sorts by it, can then seek
        /// the index instead of scanning the whole table, at the cost of extra index upkeep on
        /// every insert, delete or update of that column.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Index names follow the pattern IX_, table name, underscore, column name: table
            // ViewSettings with column DateSyncModified gives IX_ViewSettings_DateSyncModified.
            // The same string is passed to DropIndex in Down, so renaming it on one side alone
            // would make rollback aim at an index that does not exist.
            migrationBuilder.CreateIndex(
                name: "IX_ViewSettings_DateSyncModified",
                table: "ViewSettings",
                column: "DateSyncModified");

            // Creation fails if Users has no DateSyncModified column or already has an index with
            // this name. EF Core applies each migration in its own transaction by default on SQL
            // Server, so such a failure also undoes the indexes built earlier in this method.
            migrationBuilder.CreateIndex(
                name: "IX_Users_DateSyncModified",
                table: "Users",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_UserQualifications_DateSyncModified",
                table: "UserQualifications",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Tags_DateSyncModified",
                table: "Tags",
                column: "DateSyncModified");

            // SyncOccurrences, SyncFailures and SyncClients are handled exactly like the other
            // tables. Every table in this list is indexed on the one column name alone, and none
            // gets a composite key.
            migrationBuilder.CreateIndex(
                name: "IX_SyncOccurrences_DateSyncModified",
                table: "SyncOccurrences",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SyncFailures_DateSyncModified",
                table: "SyncFailures",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SyncClients_DateSyncModified",
                table: "SyncClients",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SensorTypes_DateSyncModified",
                table: "SensorTypes",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SensorSettings_DateSyncModified",
                table: "SensorSettings",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Sensors_DateSyncModified",
                table: "Sensors",
                column: "DateSyncModified");

            // Building the index reads every existing row of SensorResults, so the time and
            // locking this step needs grow with that table's row count.
            migrationBuilder.CreateIndex(
                name: "IX_SensorResults_DateSyncModified",
                table: "SensorResults",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SensorResultAmendments_DateSyncModified",
                table: "SensorResultAmendments",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SensorReaders_DateSyncModified",
                table: "SensorReaders",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SensorMoveCriteria_DateSyncModified",
                table: "SensorMoveCriteria",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ScopedSensorSettings_DateSyncModified",
                table: "ScopedSensorSettings",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ScopedModules_DateSyncModified",
                table: "ScopedModules",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Roles_DateSyncModified",
                table: "Roles",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ReportDefinitions_DateSyncModified",
                table: "ReportDefinitions",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_QualificationTypes_DateSyncModified",
                table: "QualificationTypes",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_NotificationTargets_DateSyncModified",
                table: "NotificationTargets",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Notifications_DateSyncModified",
                table: "Notifications",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_MoveRecords_DateSyncModified",
                table: "MoveRecords",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_MovePromptValues_DateSyncModified",
                table: "MovePromptValues",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_MovePrompts_DateSyncModified",
                table: "MovePrompts",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_MoveOperationRules_DateSyncModified",
                table: "MoveOperationRules",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Modules_DateSyncModified",
                table: "Modules",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_IssueReturnPrompts_DateSyncModified",
                table: "IssueReturnPrompts",
                column: "DateSyncModified");

            // The issuereturn_ tables keep their lowercase prefix exactly as it stands. The table
            // argument has to match the real table name, and the index name simply embeds it,
            // giving IX_issuereturn_Zones_DateSyncModified.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Zones_DateSyncModified",
                table: "issuereturn_Zones",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_DateSyncModified",
                table: "issuereturn_Records",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_DateSyncModified",
                table: "issuereturn_Activities",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Facilities_DateSyncModified",
                table: "Facilities",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_EventTriggers_DateSyncModified",
                table: "EventTriggers",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_EventTriggerCriteria_DateSyncModified",
                table: "EventTriggerCriteria",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Events_DateSyncModified",
                table: "Events",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Endpoints_DateSyncModified",
                table: "Endpoints",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_DoseLimits_DateSyncModified",
                table: "DoseLimits",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_DisplaySettings_DateSyncModified",
                table: "DisplaySettings",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Departments_DateSyncModified",
                table: "Departments",
                column: "DateSyncModified");

            // DbEntityTags gets its own index separate from the one on Tags above. Each index name
            // carries its own table name, so the two never collide.
            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_DateSyncModified",
                table: "DbEntityTags",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_CustomResources_DateSyncModified",
                table: "CustomResources",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Customers_DateSyncModified",
                table: "Customers",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Companies_DateSyncModified",
                table: "Companies",
                column: "DateSyncModified");

            // ChangeHistory is named in the singular, unlike most tables here. The table argument
            // uses the name as it stands and not a pluralised form, since CreateIndex targets the
            // literal table.
            migrationBuilder.CreateIndex(
                name: "IX_ChangeHistory_DateSyncModified",
                table: "ChangeHistory",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_CapabilityRole_DateSyncModified",
                table: "CapabilityRole",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Capabilities_DateSyncModified",
                table: "Capabilities",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_BatchMoveRecords_DateSyncModified",
                table: "BatchMoveRecords",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_BatchMoveCriteria_DateSyncModified",
                table: "BatchMoveCriteria",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_BatchMoveChecklists_DateSyncModified",
                table: "BatchMoveChecklists",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Addresses_DateSyncModified",
                table: "Addresses",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ActivityQualificationType_DateSyncModified",
                table: "ActivityQualificationType",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ActivityIssueReturnPrompt_DateSyncModified",
                table: "ActivityIssueReturnPrompt",
                column: "DateSyncModified");

            // AccessTokens is the last of the 52 tables. Any table added to this list needs a
            // matching DropIndex in Down, or rolling back would leave its index in place.
            migrationBuilder.CreateIndex(
                name: "IX_AccessTokens_DateSyncModified",
                table: "AccessTokens",
                column: "DateSyncModified");
        }

        /// <summary>
        /// Runs when the database is reverted to a migration that comes before this one. It drops
        /// the 52 indexes that Up created and touches no columns or rows, so the DateSyncModified
        /// values stay; only the lookup structures go. Once it succeeds, EF Core removes this
        /// migration's entry from its history table, so a later update runs Up again.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // DropIndex takes both the index name and its table, because on SQL Server index names
            // are unique per table rather than per database. Both must match what Up created, or
            // the drop fails because no such index exists.
            migrationBuilder.DropIndex(
                name: "IX_ViewSettings_DateSyncModified",
                table: "ViewSettings");

            migrationBuilder.DropIndex(
                name: "IX_Users_DateSyncModified",
                table: "Users");

            migrationBuilder.DropIndex(
                name: "IX_UserQualifications_DateSyncModified",
                table: "UserQualifications");

            migrationBuilder.DropIndex(
                name: "IX_Tags_DateSyncModified",
                table: "Tags");

            migrationBuilder.DropIndex(
                name: "IX_SyncOccurrences_DateSyncModified",
                table: "SyncOccurrences");

            // Drops run in the same order that Up created the indexes rather than in reverse. That
            // works here because no index or constraint refers to any other one.
            migrationBuilder.DropIndex(
                name: "IX_SyncFailures_DateSyncModified",
                table: "SyncFailures");

            migrationBuilder.DropIndex(
                name: "IX_SyncClients_DateSyncModified",
                table: "SyncClients");

            migrationBuilder.DropIndex(
                name: "IX_SensorTypes_DateSyncModified",
                table: "SensorTypes");

            migrationBuilder.DropIndex(
                name: "IX_SensorSettings_DateSyncModified",
                table: "SensorSettings");

            migrationBuilder.DropIndex(
                name: "IX_Sensors_DateSyncModified",
                table: "Sensors");

            migrationBuilder.DropIndex(
                name: "IX_SensorResults_DateSyncModified",
                table: "SensorResults");

            migrationBuilder.DropIndex(
                name: "IX_SensorResultAmendments_DateSyncModified",
                table: "SensorResultAmendments");

            migrationBuilder.DropIndex(
                name: "IX_SensorReaders_DateSyncModified",
                table: "SensorReaders");

            migrationBuilder.DropIndex(
                name: "IX_SensorMoveCriteria_DateSyncModified",
                table: "SensorMoveCriteria");

            migrationBuilder.DropIndex(
                name: "IX_ScopedSensorSettings_DateSyncModified",
                table: "ScopedSensorSettings");

            migrationBuilder.DropIndex(
                name: "IX_ScopedModules_DateSyncModified",
                table: "ScopedModules");

            // Dropping this index leaves the primary key and any foreign keys on Roles untouched,
            // because those belong to other statements and are not named here.
            migrationBuilder.DropIndex(
                name: "IX_Roles_DateSyncModified",
                table: "Roles");

            migrationBuilder.DropIndex(
                name: "IX_ReportDefinitions_DateSyncModified",
                table: "ReportDefinitions");

            migrationBuilder.DropIndex(
                name: "IX_QualificationTypes_DateSyncModified",
                table: "QualificationTypes");

            migrationBuilder.DropIndex(
                name: "IX_NotificationTargets_DateSyncModified",
                table: "NotificationTargets");

            migrationBuilder.DropIndex(
                name: "IX_Notifications_DateSyncModified",
                table: "Notifications");

            migrationBuilder.DropIndex(
                name: "IX_MoveRecords_DateSyncModified",
                table: "MoveRecords");

            migrationBuilder.DropIndex(
                name: "IX_MovePromptValues_DateSyncModified",
                table: "MovePromptValues");

            migrationBuilder.DropIndex(
                name: "IX_MovePrompts_DateSyncModified",
                table: "MovePrompts");

            migrationBuilder.DropIndex(
                name: "IX_MoveOperationRules_DateSyncModified",
                table: "MoveOperationRules");

            migrationBuilder.DropIndex(
                name: "IX_Modules_DateSyncModified",
                table: "Modules");

            migrationBuilder.DropIndex(
                name: "IX_IssueReturnPrompts_DateSyncModified",
                table: "IssueReturnPrompts");

            // The lowercase issuereturn_ table names must be repeated exactly as in Up, in both
            // the index name and the table argument.
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Zones_DateSyncModified",
                table: "issuereturn_Zones");

            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_DateSyncModified",
                table: "issuereturn_Records");

            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Activities_DateSyncModified",
                table: "issuereturn_Activities");

            migrationBuilder.DropIndex(
                name: "IX_Facilities_DateSyncModified",
                table: "Facilities");

            migrationBuilder.DropIndex(
                name: "IX_EventTriggers_DateSyncModified",
                table: "EventTriggers");

            migrationBuilder.DropIndex(
                name: "IX_EventTriggerCriteria_DateSyncModified",
                table: "EventTriggerCriteria");

            migrationBuilder.DropIndex(
                name: "IX_Events_DateSyncModified",
                table: "Events");

            migrationBuilder.DropIndex(
                name: "IX_Endpoints_DateSyncModified",
                table: "Endpoints");

            migrationBuilder.DropIndex(
                name: "IX_DoseLimits_DateSyncModified",
                table: "DoseLimits");

            migrationBuilder.DropIndex(
                name: "IX_DisplaySettings_DateSyncModified",
                table: "DisplaySettings");

            migrationBuilder.DropIndex(
                name: "IX_Departments_DateSyncModified",
                table: "Departments");

            migrationBuilder.DropIndex(
                name: "IX_DbEntityTags_DateSyncModified",
                table: "DbEntityTags");

            migrationBuilder.DropIndex(
                name: "IX_CustomResources_DateSyncModified",
                table: "CustomResources");

            migrationBuilder.DropIndex(
                name: "IX_Customers_DateSyncModified",
                table: "Customers");

            migrationBuilder.DropIndex(
                name: "IX_Companies_DateSyncModified",
                table: "Companies");

            migrationBuilder.DropIndex(
                name: "IX_ChangeHistory_DateSyncModified",
                table: "ChangeHistory");

            migrationBuilder.DropIndex(
                name: "IX_CapabilityRole_DateSyncModified",
                table: "CapabilityRole");

            migrationBuilder.DropIndex(
                name: "IX_Capabilities_DateSyncModified",
                table: "Capabilities");

            migrationBuilder.DropIndex(
                name: "IX_BatchMoveRecords_DateSyncModified",
                table: "BatchMoveRecords");

            migrationBuilder.DropIndex(
                name: "IX_BatchMoveCriteria_DateSyncModified",
                table: "BatchMoveCriteria");

            migrationBuilder.DropIndex(
                name: "IX_BatchMoveChecklists_DateSyncModified",
                table: "BatchMoveChecklists");

            migrationBuilder.DropIndex(
                name: "IX_Addresses_DateSyncModified",
                table: "Addresses");

            migrationBuilder.DropIndex(
                name: "IX_ActivityQualificationType_DateSyncModified",
                table: "ActivityQualificationType");

            migrationBuilder.DropIndex(
                name: "IX_ActivityIssueReturnPrompt_DateSyncModified",
                table: "ActivityIssueReturnPrompt");

            // This final drop pairs with the final CreateIndex in Up. With all 52 gone, each table
            // is back to the set of indexes it had before this migration, provided Up had
            // completed in full.
            migrationBuilder.DropIndex(
                name: "IX_AccessTokens_DateSyncModified",
                table: "AccessTokens");
        }
    }
}
