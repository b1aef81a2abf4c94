/*
 * Reverts a SQLite schema change by switching identifier columns across the core tables from BLOB
 * storage with a byte-array CLR type back to TEXT storage with a Guid CLR type. The Down override
 * queues one AlterColumn operation per column on the MigrationBuilder, and EF Core runs them in
 * order when this migration is rolled back. SQLite cannot change a column's type in place, so the
 * EF Core SQLite provider carries out these operations by rebuilding each affected table. Every
 * call restates the old type and nullability next to the new ones, and no call changes whether a
 * column accepts NULL; only the storage type moves.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class EF5 : Migration
    {
        /// <summary>
        /// EF Core calls this when the migration is reverted. Each AlterColumn call only adds an
        /// operation to the builder's list, and nothing runs until EF turns the whole list into
        /// SQL. The arguments are, in order: column name, table name, new store type, new
        /// nullability, old CLR type, old store type and old nullability. Tables appear in
        /// descending case-insensitive name order, from ViewSettings down to AccessTokens. Within
        /// each table, the non-key columns come first in descending name order and its ID comes
        /// last. Leaving oldNullable out means false, and that matches every call here whose new
        /// nullable is false.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // ViewSettings has four optional reference columns, and each one keeps nullable true
            // on both sides. Rows that hold NULL in UserId, TokenId, SelectedZoneId or
            // SelectedReaderId therefore stay valid after the table is rebuilt with TEXT columns.
            migrationBuilder.AlterColumn<System.Guid>("UserId", "ViewSettings", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("TokenId", "ViewSettings", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("SelectedZoneId", "ViewSettings", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("SelectedReaderId", "ViewSettings", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            // ID is the only required column in ViewSettings. Here nullable is false and
            // oldNullable is left at its default of false, so the column is non-null before and
            // after the change.
            migrationBuilder.AlterColumn<System.Guid>("ID", "ViewSettings", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // Users mixes optional and required references. FacilityId, DoseLimitId and CustomerId
            // stay nullable, while DomainId stays required. For example, DoseLimitId here and ID
            // on DoseLimits further down both end up as TEXT Guid columns, so the two sides
            // declare the same type again.
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "Users", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DoseLimitId", "Users", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "Users", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "Users", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            // Users.ID is altered last, after the four reference columns of the same table, which
            // follows the key-last pattern used in every multi-column block of this method.
            migrationBuilder.AlterColumn<System.Guid>("ID", "Users", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // Tags, SensorTypes and SensorSettings change only their ID column in this method, and
            // each one stays non-null. These IDs share the TEXT type with columns elsewhere that
            // use the same names, such as Sensors.SensorTypeId and DbEntityTags.TagId.
            migrationBuilder.AlterColumn<System.Guid>("ID", "Tags", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "SensorTypes", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "SensorSettings", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // Sensors has the largest set of references in this part of the method. SensorTypeId
            // and DomainId stay required, while ScopedSensorSettingsId, FacilityId, EventTriggerID
            // and CustomerId stay optional. SensorTypeId and ScopedSensorSettingsId lead the block
            // because of its descending name order.
            migrationBuilder.AlterColumn<System.Guid>("SensorTypeId", "Sensors", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ScopedSensorSettingsId", "Sensors", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "Sensors", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            // The column name EventTriggerID is passed exactly as written, with a capital ID. It
            // differs in case from EventTriggerId on NotificationTargets and EventTriggerCriteria,
            // and each call uses the spelling of its own table.
            migrationBuilder.AlterColumn<System.Guid>("EventTriggerID", "Sensors", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "Sensors", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "Sensors", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "Sensors", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // SensorResults alters only its non-null ID. SensorResultAmendments (OldResultsId and
            // NewResultsId), MoveRecords (SensorResultId) and issuereturn_Records (IssueResultId
            // and ReturnResultId) are altered elsewhere, and all of them also end as TEXT.
            migrationBuilder.AlterColumn<System.Guid>("ID", "SensorResults", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // In SensorResultAmendments, only OldResultsId stays nullable. NewResultsId,
            // AmendedById and ID stay required, so an amendment row must keep a value in each of
            // those three columns after the rebuild.
            migrationBuilder.AlterColumn<System.Guid>("OldResultsId", "SensorResultAmendments", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("NewResultsId", "SensorResultAmendments", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("AmendedById", "SensorResultAmendments", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "SensorResultAmendments", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // SensorReaders keeps ZoneId, DomainId and AccessTokenId required, and FacilityId and
            // CustomerId optional. AccessTokenId ends as TEXT, the same type as AccessTokens.ID,
            // which is altered at the very end of the method.
            migrationBuilder.AlterColumn<System.Guid>("ZoneId", "SensorReaders", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "SensorReaders", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "SensorReaders", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "SensorReaders", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("AccessTokenId", "SensorReaders", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "SensorReaders", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // SensorMoveCriteria has a required MoveOperationRuleId and a required ID.
            // BatchMoveCriteria, further down, has the same two-column shape, and both reference
            // columns end as TEXT next to MoveOperationRules.ID.
            migrationBuilder.AlterColumn<System.Guid>("MoveOperationRuleId", "SensorMoveCriteria", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "SensorMoveCriteria", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // ScopedSensorSettings follows the scoped pattern used by several tables here:
            // DomainId is required, FacilityId and CustomerId are optional, and the table adds its
            // own required SensorSettingsId.
            migrationBuilder.AlterColumn<System.Guid>("SensorSettingsId", "ScopedSensorSettings", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "ScopedSensorSettings", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "ScopedSensorSettings", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "ScopedSensorSettings", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "ScopedSensorSettings", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // ScopedModules repeats that scoped pattern, with a required ModuleId that pairs by
            // name with Modules.ID, altered a few calls below.
            migrationBuilder.AlterColumn<System.Guid>("ModuleId", "ScopedModules", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "ScopedModules", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "ScopedModules", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "ScopedModules", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "ScopedModules", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // NotificationTargets has two optional target columns, UserId and UserGroupID, plus
            // optional FacilityId and CustomerId. EventTriggerId and DomainId stay required.
            // UserGroupID is spelled with a capital ID, and there is no matching table ID column
            // altered in this method.
            migrationBuilder.AlterColumn<System.Guid>("UserId", "NotificationTargets", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("UserGroupID", "NotificationTargets", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "NotificationTargets", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("EventTriggerId", "NotificationTargets", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "NotificationTargets", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "NotificationTargets", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "NotificationTargets", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // In MoveRecords, SensorResultId is optional, while SensorId, BatchMoveRecordId and ID
            // are required. BatchMoveRecordId ends with the same TEXT type as BatchMoveRecords.ID
            // near the end of the method.
            migrationBuilder.AlterColumn<System.Guid>("SensorResultId", "MoveRecords", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("SensorId", "MoveRecords", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("BatchMoveRecordId", "MoveRecords", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "MoveRecords", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // MovePromptValues has two optional parent columns, MoveRecordId and
            // BatchMoveRecordId, and a required MovePromptId. Keeping nullable true on both parent
            // columns lets rows that fill only one of them survive the rebuild.
            migrationBuilder.AlterColumn<System.Guid>("MoveRecordId", "MovePromptValues", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("MovePromptId", "MovePromptValues", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("BatchMoveRecordId", "MovePromptValues", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "MovePromptValues", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // MovePrompts requires BatchMoveChecklistId, which names the BatchMoveChecklists table
            // whose ID is altered near the end. Both columns stay non-null.
            migrationBuilder.AlterColumn<System.Guid>("BatchMoveChecklistId", "MovePrompts", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "MovePrompts", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // MoveOperationRules keeps SensorTypeId optional. That differs from
            // SensorReaders.ZoneId-style required references, so rules with no sensor type stay
            // valid.
            migrationBuilder.AlterColumn<System.Guid>("SensorTypeId", "MoveOperationRules", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "MoveOperationRules", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // Modules alters only its required ID, which ScopedModules.ModuleId names above.
            migrationBuilder.AlterColumn<System.Guid>("ID", "Modules", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // The issuereturn_ tables are sorted between Modules and Facilities because the
            // descending order ignores case. issuereturn_Zones uses the scoped pattern: DomainId
            // is required, FacilityId and CustomerId are optional.
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "issuereturn_Zones", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "issuereturn_Zones", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "issuereturn_Zones", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "issuereturn_Zones", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // issuereturn_Records has the most columns in the method, nine plus ID. Only SensorId
            // and DomainId stay required, and ZoneId, UserId, both result IDs, FacilityId,
            // CustomerId and ActivityId keep accepting NULL.
            migrationBuilder.AlterColumn<System.Guid>("ZoneId", "issuereturn_Records", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("UserId", "issuereturn_Records", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("SensorId", "issuereturn_Records", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ReturnResultId", "issuereturn_Records", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("IssueResultId", "issuereturn_Records", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "issuereturn_Records", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "issuereturn_Records", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "issuereturn_Records", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ActivityId", "issuereturn_Records", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "issuereturn_Records", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // issuereturn_ActivityThresholds requires both SensorTypeId and ActivityId, unlike
            // issuereturn_Records, where ActivityId is optional.
            migrationBuilder.AlterColumn<System.Guid>("SensorTypeId", "issuereturn_ActivityThresholds", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ActivityId", "issuereturn_ActivityThresholds", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "issuereturn_ActivityThresholds", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // issuereturn_Activities keeps ZoneId optional and SensorTypeId required, alongside
            // the usual scoped DomainId, FacilityId and CustomerId columns.
            migrationBuilder.AlterColumn<System.Guid>("ZoneId", "issuereturn_Activities", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("SensorTypeId", "issuereturn_Activities", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "issuereturn_Activities", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "issuereturn_Activities", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "issuereturn_Activities", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "issuereturn_Activities", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // Facilities requires DomainId and keeps CustomerId and AddressId optional. AddressId
            // ends with the same TEXT type as Addresses.ID, altered second to last.
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "Facilities", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "Facilities", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("AddressId", "Facilities", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "Facilities", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // EventTriggers requires SensorTypeId and follows the scoped pattern.
            // EventTriggerCriteria below requires its EventTriggerId.
            migrationBuilder.AlterColumn<System.Guid>("SensorTypeId", "EventTriggers", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "EventTriggers", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "EventTriggers", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "EventTriggers", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "EventTriggers", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("EventTriggerId", "EventTriggerCriteria", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "EventTriggerCriteria", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // Events keeps TriggerId and SensorId optional, unlike MoveRecords and
            // issuereturn_Records, where SensorId is required.
            migrationBuilder.AlterColumn<System.Guid>("TriggerId", "Events", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("SensorId", "Events", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "Events", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "Events", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "Events", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "Events", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // Endpoints carries only the scoped columns and its ID, with DomainId and ID required.
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "Endpoints", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "Endpoints", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "Endpoints", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "Endpoints", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // DoseLimits alters only its required ID. Users.DoseLimitId, altered near the start,
            // now declares the same TEXT type.
            migrationBuilder.AlterColumn<System.Guid>("ID", "DoseLimits", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // DisplaySettings keeps TokenId optional, like ViewSettings.TokenId, alongside the
            // scoped columns.
            migrationBuilder.AlterColumn<System.Guid>("TokenId", "DisplaySettings", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "DisplaySettings", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "DisplaySettings", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "DisplaySettings", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "DisplaySettings", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // In DbEntityTags, TagId is required and SensorId is optional, so a tag row that names
            // no sensor stays valid after the rebuild.
            migrationBuilder.AlterColumn<System.Guid>("TagId", "DbEntityTags", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("SensorId", "DbEntityTags", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "DbEntityTags", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // Customers requires DomainId and keeps AddressId optional, the same pairing as on
            // Facilities.
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "Customers", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("AddressId", "Customers", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "Customers", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // BatchMoveRecords requires ZoneId. BatchMoveCriteria and BatchMoveChecklists below
            // each require one reference column: MoveOperationRuleId and SensorTypeId.
            migrationBuilder.AlterColumn<System.Guid>("ZoneId", "BatchMoveRecords", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "BatchMoveRecords", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("MoveOperationRuleId", "BatchMoveCriteria", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "BatchMoveCriteria", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("SensorTypeId", "BatchMoveChecklists", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("ID", "BatchMoveChecklists", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // Addresses alters only its required ID, which the AddressId columns on Facilities and
            // Customers name.
            migrationBuilder.AlterColumn<System.Guid>("ID", "Addresses", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            // AccessTokens is the last table in the descending order, and its ID is the final
            // operation queued. SensorReaders.AccessTokenId, altered earlier, ends as TEXT like
            // this key.
            migrationBuilder.AlterColumn<System.Guid>("FacilityId", "AccessTokens", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("DomainId", "AccessTokens", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
            migrationBuilder.AlterColumn<System.Guid>("CustomerId", "AccessTokens", "TEXT", nullable: true, oldClrType: typeof(byte[]), oldType: "BLOB", oldNullable: true);
            migrationBuilder.AlterColumn<System.Guid>("ID", "AccessTokens", "TEXT", nullable: false, oldClrType: typeof(byte[]), oldType: "BLOB");
        }
    }
}
