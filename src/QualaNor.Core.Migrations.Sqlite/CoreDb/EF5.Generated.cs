/*
 * Changes the declared storage of identifier columns in the SQLite core database from a Guid kept
 * as TEXT to a byte array kept as BLOB, when EF Core applies this migration's Up step. Each
 * AlterColumn call names one table and column, gives the new CLR type and store type, and restates
 * the old Guid/TEXT definition so the migration records what it changes from. Nullability is
 * carried over in every call, so nullable columns stay nullable and required ones stay required.
 * Calls are grouped by table, and in each group the table's ID column is changed last.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class EF5 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite cannot change a column's type in place, so EF Core's SQLite provider carries
            // out an AlterColumn by rebuilding the table: it creates a table with the new
            // definition, copies the rows across, drops the old table and renames the new one. No
            // call in this method converts the stored values themselves; only the declared column
            // type and the model's CLR type change.
            migrationBuilder.AlterColumn<byte[]>(
                name: "UserId",
                table: "ViewSettings",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // The old* arguments describe the column as it is before this step: a Guid mapped to
            // TEXT, allowed to be null. Here nullable: true is matched by oldNullable: true, so no
            // NOT NULL rule is added that existing NULLs in ViewSettings could break.
            migrationBuilder.AlterColumn<byte[]>(
                name: "TokenId",
                table: "ViewSettings",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "SelectedZoneId",
                table: "ViewSettings",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // The four ViewSettings reference columns (UserId, TokenId, SelectedZoneId,
            // SelectedReaderId) are all optional; only the table's ID is required.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SelectedReaderId",
                table: "ViewSettings",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // For a required column, oldNullable is left out, and its default of false matches
            // nullable: false, so a key that was NOT NULL stays NOT NULL. Setting nullable: true
            // here while leaving oldNullable out would change the constraint as well as the type.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "ViewSettings",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // Users gets five columns converted. DomainId and ID are required, while FacilityId,
            // DoseLimitId and CustomerId stay nullable.
            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "Users",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DoseLimitId",
                table: "Users",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // DomainId is required in every table where this method converts it, from Users
            // through AccessTokens. CustomerId and FacilityId are nullable wherever they appear
            // here. A value change in one of these calls should keep that pattern consistent
            // across tables.
            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "Users",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "Users",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // Users.ID is converted in the same method as the UserId columns in ViewSettings,
            // NotificationTargets and issuereturn_Records. After Up runs, the key and the columns
            // named for it share the BLOB declared type, so comparisons between them are not
            // mixing a TEXT column with a BLOB one.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "Users",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // Tags has only its ID converted. DbEntityTags.TagId, further down, is converted to
            // the same type.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "Tags",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // SensorTypes.ID becomes BLOB alongside the SensorTypeId columns in Sensors,
            // MoveOperationRules, issuereturn_ActivityThresholds, issuereturn_Activities,
            // EventTriggers and BatchMoveChecklists.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "SensorTypes",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // SensorSettings also has only its ID converted.
            // ScopedSensorSettings.SensorSettingsId, changed later, gets the same BLOB type.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "SensorSettings",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // SensorTypeId is required in Sensors. Only MoveOperationRules keeps a nullable
            // SensorTypeId among the tables converted here.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorTypeId",
                table: "Sensors",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // ScopedSensorSettingsId stays nullable, so a sensor without scoped settings is still
            // valid after the change.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ScopedSensorSettingsId",
                table: "Sensors",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "Sensors",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // The column name is passed exactly as written, with an upper-case ID suffix. The
            // columns in NotificationTargets and EventTriggerCriteria are spelled EventTriggerId.
            // Each call addresses the spelling it is given.
            migrationBuilder.AlterColumn<byte[]>(
                name: "EventTriggerID",
                table: "Sensors",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "Sensors",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "Sensors",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // Sensors converts seven columns. SensorTypeId, DomainId and ID are required, and the
            // other four keep accepting NULL.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "Sensors",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // SensorResults has only its key converted. The SensorResultAmendments, MoveRecords
            // and issuereturn_Records columns that are named after results are handled in their
            // own tables' groups.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "SensorResults",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // OldResultsId is nullable while NewResultsId and AmendedById are required. An
            // amendment row must carry a new result and an amender, but it may have no old result.
            // That difference is kept as it was.
            migrationBuilder.AlterColumn<byte[]>(
                name: "OldResultsId",
                table: "SensorResultAmendments",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "NewResultsId",
                table: "SensorResultAmendments",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "AmendedById",
                table: "SensorResultAmendments",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // SensorResultAmendments.ID is the last of this table's four calls, following the same
            // key-last order used in every group.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "SensorResultAmendments",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // SensorReaders.ZoneId is required, unlike ZoneId in issuereturn_Activities and
            // issuereturn_Records, which stay nullable. BatchMoveRecords.ZoneId is also required.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ZoneId",
                table: "SensorReaders",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "SensorReaders",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "SensorReaders",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "SensorReaders",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // AccessTokenId is required. AccessTokens.ID, the last call in this method, is
            // converted to the same BLOB type.
            migrationBuilder.AlterColumn<byte[]>(
                name: "AccessTokenId",
                table: "SensorReaders",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "SensorReaders",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // SensorMoveCriteria and BatchMoveCriteria each convert a required
            // MoveOperationRuleId. MoveOperationRules.ID is converted later in the method.
            migrationBuilder.AlterColumn<byte[]>(
                name: "MoveOperationRuleId",
                table: "SensorMoveCriteria",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "SensorMoveCriteria",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // ScopedSensorSettings.SensorSettingsId is required. The table follows the same
            // DomainId-required, CustomerId/FacilityId-optional pattern as the other scoped
            // tables.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorSettingsId",
                table: "ScopedSensorSettings",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "ScopedSensorSettings",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "ScopedSensorSettings",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "ScopedSensorSettings",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "ScopedSensorSettings",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // ScopedModules.ModuleId is required. Modules.ID gets the same type further down, so
            // both sides of this reference are declared alike once Up completes.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ModuleId",
                table: "ScopedModules",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "ScopedModules",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "ScopedModules",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "ScopedModules",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "ScopedModules",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // NotificationTargets keeps both UserId and UserGroupID nullable. Only EventTriggerId,
            // DomainId and ID are required in this table.
            migrationBuilder.AlterColumn<byte[]>(
                name: "UserId",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "UserGroupID",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // A required EventTriggerId, when rebuilt under the new type, keeps its NOT NULL rule,
            // because nullable: false is matched by the omitted oldNullable.
            migrationBuilder.AlterColumn<byte[]>(
                name: "EventTriggerId",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // In MoveRecords, SensorResultId is optional while SensorId and BatchMoveRecordId are
            // required.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorResultId",
                table: "MoveRecords",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorId",
                table: "MoveRecords",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "BatchMoveRecordId",
                table: "MoveRecords",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "MoveRecords",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // MovePromptValues keeps both MoveRecordId and BatchMoveRecordId nullable, so a value
            // row may hang off either kind of record. MovePromptId stays required.
            migrationBuilder.AlterColumn<byte[]>(
                name: "MoveRecordId",
                table: "MovePromptValues",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "MovePromptId",
                table: "MovePromptValues",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "BatchMoveRecordId",
                table: "MovePromptValues",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "MovePromptValues",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // MovePrompts.BatchMoveChecklistId is required. BatchMoveChecklists.ID is converted
            // near the end of the method.
            migrationBuilder.AlterColumn<byte[]>(
                name: "BatchMoveChecklistId",
                table: "MovePrompts",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "MovePrompts",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // This is the only nullable SensorTypeId converted here. The call pairs nullable: true
            // with oldNullable: true like the other optional columns.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorTypeId",
                table: "MoveOperationRules",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "MoveOperationRules",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // Modules has no column other than ID changed by this migration.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "Modules",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // Table names with the issuereturn_ prefix are passed as they stand. The four
            // issuereturn_ tables each get their own group of calls, in the same key-last layout
            // as the rest.
            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "issuereturn_Zones",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "issuereturn_Zones",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "issuereturn_Zones",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "issuereturn_Zones",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // issuereturn_Records converts ten columns, the largest group in the method. Only
            // SensorId, DomainId and ID are required. ZoneId, UserId, ReturnResultId,
            // IssueResultId, FacilityId, CustomerId and ActivityId all stay nullable, so records
            // missing any of them remain valid after the rebuild.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ZoneId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "UserId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // ReturnResultId and IssueResultId are both optional, so a record with neither result
            // still passes the unchanged NULL rules.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ReturnResultId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "IssueResultId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ActivityId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // The issuereturn_Records key comes after ActivityId, the last column in this group,
            // and before the ActivityThresholds group starts.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // All three columns of issuereturn_ActivityThresholds are required. None of these
            // calls passes oldNullable.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorTypeId",
                table: "issuereturn_ActivityThresholds",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ActivityId",
                table: "issuereturn_ActivityThresholds",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "issuereturn_ActivityThresholds",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // issuereturn_Activities.ZoneId is optional, while its SensorTypeId is required.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ZoneId",
                table: "issuereturn_Activities",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorTypeId",
                table: "issuereturn_Activities",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "issuereturn_Activities",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "issuereturn_Activities",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "issuereturn_Activities",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "issuereturn_Activities",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // Facilities converts DomainId, CustomerId, AddressId and its key. Facilities.ID
            // becomes BLOB together with every FacilityId column converted in this method.
            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "Facilities",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "Facilities",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // AddressId is nullable in both Facilities and Customers. Addresses.ID is converted
            // near the end of the method.
            migrationBuilder.AlterColumn<byte[]>(
                name: "AddressId",
                table: "Facilities",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "Facilities",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // EventTriggers.SensorTypeId is required. The rest of the table follows the scoped
            // pattern of a required DomainId and optional CustomerId and FacilityId.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorTypeId",
                table: "EventTriggers",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "EventTriggers",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "EventTriggers",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "EventTriggers",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "EventTriggers",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // EventTriggerCriteria.EventTriggerId is required. It refers by name to a table whose
            // ID was converted just before, in the EventTriggers group.
            migrationBuilder.AlterColumn<byte[]>(
                name: "EventTriggerId",
                table: "EventTriggerCriteria",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "EventTriggerCriteria",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // Events keeps TriggerId and SensorId optional. An event row can exist without a
            // trigger or a sensor, both before and after the type change.
            migrationBuilder.AlterColumn<byte[]>(
                name: "TriggerId",
                table: "Events",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorId",
                table: "Events",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "Events",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "Events",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "Events",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "Events",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // Endpoints converts only the scoping columns and its key, with the same nullability
            // as the other scoped tables.
            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "Endpoints",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "Endpoints",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "Endpoints",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "Endpoints",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // DoseLimits has only its key converted. Users.DoseLimitId was converted earlier and
            // is optional.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "DoseLimits",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // DisplaySettings.TokenId is nullable, like ViewSettings.TokenId. Neither is required
            // by these calls.
            migrationBuilder.AlterColumn<byte[]>(
                name: "TokenId",
                table: "DisplaySettings",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "DisplaySettings",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "DisplaySettings",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "DisplaySettings",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "DisplaySettings",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // DbEntityTags.TagId is required while SensorId is optional. Only a tag link is
            // mandatory for rows of this table.
            migrationBuilder.AlterColumn<byte[]>(
                name: "TagId",
                table: "DbEntityTags",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorId",
                table: "DbEntityTags",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "DbEntityTags",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // Customers.DomainId is required and AddressId is optional. Customers.ID is converted
            // last in the group, matching every CustomerId column in the method.
            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "Customers",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "AddressId",
                table: "Customers",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "Customers",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // BatchMoveRecords.ZoneId is required. The MoveRecords and MovePromptValues columns
            // named BatchMoveRecordId were converted earlier in the method.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ZoneId",
                table: "BatchMoveRecords",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "BatchMoveRecords",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // BatchMoveCriteria mirrors SensorMoveCriteria: a required MoveOperationRuleId and a
            // required key.
            migrationBuilder.AlterColumn<byte[]>(
                name: "MoveOperationRuleId",
                table: "BatchMoveCriteria",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "BatchMoveCriteria",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // BatchMoveChecklists.SensorTypeId is required. MovePrompts.BatchMoveChecklistId
            // refers by name to this table's ID.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorTypeId",
                table: "BatchMoveChecklists",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "BatchMoveChecklists",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // Addresses has only its ID converted, matching the AddressId columns in Facilities
            // and Customers.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "Addresses",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            // AccessTokens is the last table in the method and follows the scoped pattern:
            // FacilityId and CustomerId optional, DomainId required.
            migrationBuilder.AlterColumn<byte[]>(
                name: "FacilityId",
                table: "AccessTokens",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "DomainId",
                table: "AccessTokens",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "AccessTokens",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "TEXT",
                oldNullable: true);

            // With this call, every table touched by Up has had its ID column declared BLOB: 36
            // tables across 130 AlterColumn calls. Adding a column to this migration means adding
            // another call with matching nullable and oldNullable values, so its NULL rule is not
            // changed along with its type.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "AccessTokens",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(Guid),
                oldType: "TEXT");
        }
    }
}
