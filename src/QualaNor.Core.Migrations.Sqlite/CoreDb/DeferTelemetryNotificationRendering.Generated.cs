/*
 * Reshapes a large part of the core schema in one step. Up first drops the columns the model no
 * longer maps and then renames many columns in place, so their stored values stay under the new
 * names. It then adds new columns, changes a few nullabilities, creates five tables, and last adds
 * the indexes and foreign keys that depend on all of that. Down runs the inverse in reverse
 * dependency order: foreign keys, the new tables and indexes go first, then the added columns,
 * then the renames back. Last, it re-adds the dropped columns with defaults, so data dropped by Up
 * is not restored.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class DeferTelemetryNotificationRendering : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping discards the notes stored on every UserMedicals row. Down re-adds Notes as
            // an empty nullable column, so a rollback does not bring the text back.
            migrationBuilder.DropColumn(
                name: "Notes",
                table: "UserMedicals");

            // The attempt counts are lost. On rollback AttemptCount returns as NOT NULL with
            // default 0, so every queued row then reads 0 attempts.
            migrationBuilder.DropColumn(
                name: "AttemptCount",
                table: "SyncQueue");

            // JsonSchemaHash values on SyncOccurrences are discarded. Down re-adds the column as a
            // nullable BLOB, so rolled-back rows hold NULL.
            migrationBuilder.DropColumn(
                name: "JsonSchemaHash",
                table: "SyncOccurrences");

            // SyncHostFullSyncEntries loses EntityData and SyncedPayloadProperties here, while
            // three of its other columns are renamed further down. Down brings EntityData back as
            // a NOT NULL blob with a default, because SQLite needs one to add such a column to a
            // table that has rows.
            migrationBuilder.DropColumn(
                name: "EntityData",
                table: "SyncHostFullSyncEntries");

            migrationBuilder.DropColumn(
                name: "SyncedPayloadProperties",
                table: "SyncHostFullSyncEntries");

            // SyncHostChangeHistory gets the same two drops as SyncHostFullSyncEntries. It later
            // gets the same renames to IsDeleted and the sync-source ids, and the same added
            // DateSyncCreated and EntityKey columns.
            migrationBuilder.DropColumn(
                name: "EntityData",
                table: "SyncHostChangeHistory");

            migrationBuilder.DropColumn(
                name: "SyncedPayloadProperties",
                table: "SyncHostChangeHistory");

            // OutboundClientId is the only column dropped from SyncEntryFailures. The rest of this
            // table's changes in Up are the renames below and one added DateSyncCreated column.
            migrationBuilder.DropColumn(
                name: "OutboundClientId",
                table: "SyncEntryFailures");

            // SyncConflicts loses OriginatorClientOperationData. Its other listed columns are
            // renamed further down, and on rollback this one returns as nullable TEXT with no
            // value.
            migrationBuilder.DropColumn(
                name: "OriginatorClientOperationData",
                table: "SyncConflicts");

            // SyncClientOutboundQueue is handled like the two SyncHost tables above: the same two
            // drops, the same three renames and the same two added columns.
            migrationBuilder.DropColumn(
                name: "EntityData",
                table: "SyncClientOutboundQueue");

            migrationBuilder.DropColumn(
                name: "SyncedPayloadProperties",
                table: "SyncClientOutboundQueue");

            // SensorResultCheckCriteria drops LastSynced and Type. Down restores both as NOT NULL
            // with defaults, so after a rollback every row's LastSynced holds the minimum
            // DateTimeOffset text.
            migrationBuilder.DropColumn(
                name: "LastSynced",
                table: "SensorResultCheckCriteria");

            migrationBuilder.DropColumn(
                name: "Type",
                table: "SensorResultCheckCriteria");

            // CreatedBy and ModifiedBy leave both RoutineTestFieldValues and
            // RoutineTestFieldDefinitions. The nullable SyncSourceCreatedId and
            // SyncSourceModifiedId blobs added to both tables later in Up start as NULL; they do
            // not take over these values.
            migrationBuilder.DropColumn(
                name: "CreatedBy",
                table: "RoutineTestFieldValues");

            migrationBuilder.DropColumn(
                name: "ModifiedBy",
                table: "RoutineTestFieldValues");

            // RoutineTestFieldDefinitions mirrors RoutineTestFieldValues: the same two drops here
            // and the same DateAdded, DateLastModified, ExternalId and IsSyncReady renames below.
            migrationBuilder.DropColumn(
                name: "CreatedBy",
                table: "RoutineTestFieldDefinitions");

            migrationBuilder.DropColumn(
                name: "ModifiedBy",
                table: "RoutineTestFieldDefinitions");

            // PowerOnTime's values are discarded. Down re-adds the column as NOT NULL with a
            // default, so SQLite accepts it on a table that already has rows.
            migrationBuilder.DropColumn(
                name: "PowerOnTime",
                table: "ReturnChecks");

            // Three columns leave RadioactiveSourceWorkingLifeExtensions here. The table's other
            // listed columns are renamed below into Interval_*, Duration_ID and the sync-source
            // ids rather than dropped.
            migrationBuilder.DropColumn(
                name: "Notes",
                table: "RadioactiveSourceWorkingLifeExtensions");

            migrationBuilder.DropColumn(
                name: "RevisionAtSyncCreated",
                table: "RadioactiveSourceWorkingLifeExtensions");

            migrationBuilder.DropColumn(
                name: "VersionAtSyncCreated",
                table: "RadioactiveSourceWorkingLifeExtensions");

            // IsUnblinded is dropped outright. Down re-adds it as NOT NULL with default false, so
            // after a rollback every record reads false.
            migrationBuilder.DropColumn(
                name: "IsUnblinded",
                table: "PassiveDosimetryRecords");

            // NavigateToBlobID is removed before MenuItems' twelve renames below. On rollback it
            // returns as a boolean defaulting to false.
            migrationBuilder.DropColumn(
                name: "NavigateToBlobID",
                table: "MenuItems");

            // SyncBatchID leaves LabelPrinterTemplates here. LabelPrinters' own SyncBatchID is not
            // dropped; it is renamed further down.
            migrationBuilder.DropColumn(
                name: "SyncBatchID",
                table: "LabelPrinterTemplates");

            // LabelPrinters loses BaudRate and IsSyncSuccessful. Down re-adds them as nullable
            // TEXT and a NOT NULL boolean defaulting to false.
            migrationBuilder.DropColumn(
                name: "BaudRate",
                table: "LabelPrinters");

            migrationBuilder.DropColumn(
                name: "IsSyncSuccessful",
                table: "LabelPrinters");

            // DevMetadata is dropped from AssetTypeRoutineTestDefinitionRelationships. The same
            // table gains nullable SyncSourceCreatedId and SyncSourceModifiedId later in Up.
            migrationBuilder.DropColumn(
                name: "DevMetadata",
                table: "AssetTypeRoutineTestDefinitionRelationships");

            // AssetTypeCategoryQualificationTypeRelationships drops CreatedBy and ModifiedBy. Down
            // re-adds both as NOT NULL TEXT holding the minimum DateTimeOffset default.
            migrationBuilder.DropColumn(
                name: "CreatedBy",
                table: "AssetTypeCategoryQualificationTypeRelationships");

            migrationBuilder.DropColumn(
                name: "ModifiedBy",
                table: "AssetTypeCategoryQualificationTypeRelationships");

            // The renames start only after all drops. SQLite renames a column in place and
            // rewrites indexes that name it. The values and the declared type stay, and nothing
            // converts the data, so each new name holds exactly what the old column held.
            // WidgetConfiguration's six Position_* columns become X, Y, Width, Height, Opacity and
            // AutoPosition.
            migrationBuilder.RenameColumn(
                name: "Position_Y",
                table: "WidgetConfiguration",
                newName: "Y");

            migrationBuilder.RenameColumn(
                name: "Position_X",
                table: "WidgetConfiguration",
                newName: "X");

            migrationBuilder.RenameColumn(
                name: "Position_Width",
                table: "WidgetConfiguration",
                newName: "Width");

            migrationBuilder.RenameColumn(
                name: "Position_Rotation",
                table: "WidgetConfiguration",
                newName: "Opacity");

            // Position_Layer is renamed to Height before Position_Height is renamed away; the name
            // Height is not otherwise in use in this table's renames, so both steps succeed.
            migrationBuilder.RenameColumn(
                name: "Position_Layer",
                table: "WidgetConfiguration",
                newName: "Height");

            migrationBuilder.RenameColumn(
                name: "Position_Height",
                table: "WidgetConfiguration",
                newName: "AutoPosition");

            // UserMedicals and UserMedicalFitnessCategoryRelationships both turn OrgId into
            // SyncSourceModifiedId and ArchivedById into SyncSourceCreatedId; the same two-column
            // pattern recurs across many tables below.
            migrationBuilder.RenameColumn(
                name: "OrgId",
                table: "UserMedicals",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "ArchivedById",
                table: "UserMedicals",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "OrgId",
                table: "UserMedicalFitnessCategoryRelationships",
                newName: "SyncSourceModifiedId");

            // On this relationship table Notes survives under the name Remark, unlike on
            // UserMedicals, where Notes was dropped above.
            migrationBuilder.RenameColumn(
                name: "Notes",
                table: "UserMedicalFitnessCategoryRelationships",
                newName: "Remark");

            migrationBuilder.RenameColumn(
                name: "ArchivedById",
                table: "UserMedicalFitnessCategoryRelationships",
                newName: "SyncSourceCreatedId");

            // TelemetrySessions reuses SyncID, SyncGuid and LogDateTime through these renames.
            // Later in Up it also gets DateDeleted, DateStarted, DomainId, IsDeleted and
            // SyncSourceCreatedId as new columns.
            migrationBuilder.RenameColumn(
                name: "SyncID",
                table: "TelemetrySessions",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "SyncGuid",
                table: "TelemetrySessions",
                newName: "DateEnded");

            migrationBuilder.RenameColumn(
                name: "LogDateTime",
                table: "TelemetrySessions",
                newName: "DateSyncCreated");

            // SyncQueue has seven renames onto the common date, delete and sync-source names, and
            // it gains a nullable DateDeleted column later in Up.
            migrationBuilder.RenameColumn(
                name: "LastModified",
                table: "SyncQueue",
                newName: "DateSyncCreated");

            migrationBuilder.RenameColumn(
                name: "IsExport",
                table: "SyncQueue",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "ErrorMessage",
                table: "SyncQueue",
                newName: "SyncEntry");

            migrationBuilder.RenameColumn(
                name: "EntityData",
                table: "SyncQueue",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "DateTimeCreated",
                table: "SyncQueue",
                newName: "DateModified");

            migrationBuilder.RenameColumn(
                name: "DateSyncCommitted",
                table: "SyncQueue",
                newName: "DateCreated");

            migrationBuilder.RenameColumn(
                name: "AuditEntryData",
                table: "SyncQueue",
                newName: "SyncSourceCreatedId");

            // SyncOccurrences has ten renames here. Afterwards SyncClientId changes from INTEGER
            // to a nullable BLOB and IsDeleted is added, so its foreign key to SyncClients can be
            // created at the end of Up.
            migrationBuilder.RenameColumn(
                name: "Zones",
                table: "SyncOccurrences",
                newName: "SyncHostUrl");

            migrationBuilder.RenameColumn(
                name: "Waiting",
                table: "SyncOccurrences",
                newName: "SyncState");

            migrationBuilder.RenameColumn(
                name: "UpdateType",
                table: "SyncOccurrences",
                newName: "HostTimestamp");

            migrationBuilder.RenameColumn(
                name: "Timestamp",
                table: "SyncOccurrences",
                newName: "ClientTimestamp");

            migrationBuilder.RenameColumn(
                name: "TargetVersion",
                table: "SyncOccurrences",
                newName: "ResponseNewCount");

            migrationBuilder.RenameColumn(
                name: "TargetType",
                table: "SyncOccurrences",
                newName: "ResponseModifyCount");

            migrationBuilder.RenameColumn(
                name: "TargetId",
                table: "SyncOccurrences",
                newName: "RequestNewCount");

            migrationBuilder.RenameColumn(
                name: "Record",
                table: "SyncOccurrences",
                newName: "RequestModifyCount");

            migrationBuilder.RenameColumn(
                name: "PayloadHash",
                table: "SyncOccurrences",
                newName: "ErrorMessage");

            migrationBuilder.RenameColumn(
                name: "Module",
                table: "SyncOccurrences",
                newName: "DateDeleted");

            // SyncHostFullSyncEntries' three renamed columns become IsDeleted,
            // SyncSourceModifiedId and SyncSourceCreatedId; DateSyncCreated and EntityKey are
            // added later.
            migrationBuilder.RenameColumn(
                name: "IsWinning",
                table: "SyncHostFullSyncEntries",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "EntityType",
                table: "SyncHostFullSyncEntries",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "EntityPrimaryKeyValue",
                table: "SyncHostFullSyncEntries",
                newName: "SyncSourceCreatedId");

            // The same three renames as for SyncHostFullSyncEntries, so both SyncHost tables end
            // with matching column names here.
            migrationBuilder.RenameColumn(
                name: "IsWinning",
                table: "SyncHostChangeHistory",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "EntityType",
                table: "SyncHostChangeHistory",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "EntityPrimaryKeyValue",
                table: "SyncHostChangeHistory",
                newName: "SyncSourceCreatedId");

            // SyncFailures gets only these five renames in this migration, with no drops or adds:
            // Type, StackTrace, Retry, Message and Error become SyncEntryPair, Reason, IsDeleted,
            // EntityClrTypeFullName and DateDeleted.
            migrationBuilder.RenameColumn(
                name: "Type",
                table: "SyncFailures",
                newName: "SyncEntryPair");

            migrationBuilder.RenameColumn(
                name: "StackTrace",
                table: "SyncFailures",
                newName: "Reason");

            migrationBuilder.RenameColumn(
                name: "Retry",
                table: "SyncFailures",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "Message",
                table: "SyncFailures",
                newName: "EntityClrTypeFullName");

            migrationBuilder.RenameColumn(
                name: "Error",
                table: "SyncFailures",
                newName: "DateDeleted");

            // SyncEntryFailures gets twenty-two renames that group its columns under
            // HostEntityInfo_*, ClientEntityInfo_* and ExceptionInfo_* prefixes, plus the
            // sync-source ids. The order among them does not matter, because no target name is in
            // use when its rename runs.
            migrationBuilder.RenameColumn(
                name: "TransportExceptionMessage",
                table: "SyncEntryFailures",
                newName: "HostEntityInfo_entityJson");

            migrationBuilder.RenameColumn(
                name: "TransportExceptionDetail",
                table: "SyncEntryFailures",
                newName: "HostEntityInfo_EntityId");

            migrationBuilder.RenameColumn(
                name: "SyncedPayloadProperties",
                table: "SyncEntryFailures",
                newName: "HostEntityInfo_EntityClrTypeFullName");

            migrationBuilder.RenameColumn(
                name: "SyncedPayloadFailedOperationData",
                table: "SyncEntryFailures",
                newName: "ExceptionInfo_StackTrace");

            migrationBuilder.RenameColumn(
                name: "SyncedPayloadChangedProperties",
                table: "SyncEntryFailures",
                newName: "ExceptionInfo_Message");

            migrationBuilder.RenameColumn(
                name: "SyncOperationId",
                table: "SyncEntryFailures",
                newName: "State");

            migrationBuilder.RenameColumn(
                name: "SyncEntryEntityPrimaryKeyValue",
                table: "SyncEntryFailures",
                newName: "ExceptionInfo_FullTypeName");

            migrationBuilder.RenameColumn(
                name: "SyncEntryEntityData",
                table: "SyncEntryFailures",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "SyncEntryEntityClrTypeFullName",
                table: "SyncEntryFailures",
                newName: "EntityTypeName");

            migrationBuilder.RenameColumn(
                name: "SyncEntryClientId",
                table: "SyncEntryFailures",
                newName: "ClientEntityInfo_entityJson");

            migrationBuilder.RenameColumn(
                name: "SyncEntryChangeType",
                table: "SyncEntryFailures",
                newName: "HostEntityInfo_ChangeType");

            migrationBuilder.RenameColumn(
                name: "SyncEntryChangeNo",
                table: "SyncEntryFailures",
                newName: "HostEntityInfo_ChangeNo");

            migrationBuilder.RenameColumn(
                name: "OutboundEntityPrimaryKeyValue",
                table: "SyncEntryFailures",
                newName: "ClientEntityInfo_EntityId");

            migrationBuilder.RenameColumn(
                name: "OutboundEntityData",
                table: "SyncEntryFailures",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "OutboundEntityClrTypeFullName",
                table: "SyncEntryFailures",
                newName: "ClientEntityInfo_EntityClrTypeFullName");

            migrationBuilder.RenameColumn(
                name: "OutboundChangeType",
                table: "SyncEntryFailures",
                newName: "ClientEntityInfo_ChangeType");

            migrationBuilder.RenameColumn(
                name: "OutboundChangeNo",
                table: "SyncEntryFailures",
                newName: "ClientEntityInfo_ChangeNo");

            // NumAttempts' counts carry over under RetryCount unchanged.
            migrationBuilder.RenameColumn(
                name: "NumAttempts",
                table: "SyncEntryFailures",
                newName: "RetryCount");

            migrationBuilder.RenameColumn(
                name: "IsWinning",
                table: "SyncEntryFailures",
                newName: "OperationDirection");

            migrationBuilder.RenameColumn(
                name: "EntityType",
                table: "SyncEntryFailures",
                newName: "HostEntityInfo_EntityKey");

            migrationBuilder.RenameColumn(
                name: "EntityId",
                table: "SyncEntryFailures",
                newName: "ClientEntityInfo_EntityKey");

            migrationBuilder.RenameColumn(
                name: "ChangeType",
                table: "SyncEntryFailures",
                newName: "IsDeleted");

            // SyncConflicts has ten renames here. Together with the drop above and a
            // DateSyncCreated column added later, these are all of this table's changes in Up.
            migrationBuilder.RenameColumn(
                name: "SyncedEntityTypeFullName",
                table: "SyncConflicts",
                newName: "EntityTypeName");

            migrationBuilder.RenameColumn(
                name: "OrignatorClientChangeNo",
                table: "SyncConflicts",
                newName: "Status");

            migrationBuilder.RenameColumn(
                name: "OriginatorClientTransactionId",
                table: "SyncConflicts",
                newName: "EntityClrTypeFullName");

            migrationBuilder.RenameColumn(
                name: "OriginatorClientId",
                table: "SyncConflicts",
                newName: "HostEntityId");

            migrationBuilder.RenameColumn(
                name: "IsResolved",
                table: "SyncConflicts",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "HostOperationException",
                table: "SyncConflicts",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "HostOperationData",
                table: "SyncConflicts",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "ConflictingHostChangeNo",
                table: "SyncConflicts",
                newName: "HostChangeType");

            migrationBuilder.RenameColumn(
                name: "ConflictEntityId",
                table: "SyncConflicts",
                newName: "ClientEntityId");

            migrationBuilder.RenameColumn(
                name: "ChangeType",
                table: "SyncConflicts",
                newName: "ClientChangeType");

            // SyncClients gets these five renames and nothing else. By the end of Up,
            // SyncOccurrences.SyncClientId references this table's ID.
            migrationBuilder.RenameColumn(
                name: "Name",
                table: "SyncClients",
                newName: "MachineName");

            migrationBuilder.RenameColumn(
                name: "Enabled",
                table: "SyncClients",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "ClientUserName",
                table: "SyncClients",
                newName: "EfMigrationId");

            migrationBuilder.RenameColumn(
                name: "ClientPlatform",
                table: "SyncClients",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "ClientIpAddress",
                table: "SyncClients",
                newName: "ApplicationVersion");

            // SyncClientOutboundQueue's three renames match those on the two SyncHost tables.
            migrationBuilder.RenameColumn(
                name: "IsWinning",
                table: "SyncClientOutboundQueue",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "EntityType",
                table: "SyncClientOutboundQueue",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "EntityPrimaryKeyValue",
                table: "SyncClientOutboundQueue",
                newName: "SyncSourceCreatedId");

            // SensorSettings' two scalar columns become the Hp07 dose-rate thresholds. A separate
            // nullable Hp07DoseAlarmThreshold column is added later in Up.
            migrationBuilder.RenameColumn(
                name: "HpNScalar",
                table: "SensorSettings",
                newName: "Hp07DoseRateWarningThreshold");

            migrationBuilder.RenameColumn(
                name: "Hp07Scalar",
                table: "SensorSettings",
                newName: "Hp07DoseRateAlarmThreshold");

            // SensorResultCheckCriteria's three renames land on PropertyName, ComparisonType and
            // ThresholdValue. The nullable AlarmValue and the sync-source ids are added later.
            migrationBuilder.RenameColumn(
                name: "SyncResolutionMasterVersion",
                table: "SensorResultCheckCriteria",
                newName: "PropertyName");

            migrationBuilder.RenameColumn(
                name: "Ordinal",
                table: "SensorResultCheckCriteria",
                newName: "ComparisonType");

            migrationBuilder.RenameColumn(
                name: "AbsoluteTolerance",
                table: "SensorResultCheckCriteria",
                newName: "ThresholdValue");

            // ScenarioMeasurementGroupSensorReferences gets seven renames giving it SensorId,
            // ScenarioMeasurementGroupId and the standard date and sync-source columns. No columns
            // are added to or dropped from it.
            migrationBuilder.RenameColumn(
                name: "SensorReference",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "SensorId");

            migrationBuilder.RenameColumn(
                name: "ScenarioMeasurementGroupReference",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "ScenarioMeasurementGroupId");

            migrationBuilder.RenameColumn(
                name: "ModifierReference",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "DateSyncUploaded",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "DateModified");

            migrationBuilder.RenameColumn(
                name: "DateSyncProcessed",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "DateCreated");

            migrationBuilder.RenameColumn(
                name: "CreatorReference",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "Annotation",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "DateDeleted");

            // RoutineTestFieldValues has four renames. The nullable sync-source ids added later
            // stand in the place of the dropped CreatedBy and ModifiedBy.
            migrationBuilder.RenameColumn(
                name: "IsSyncReady",
                table: "RoutineTestFieldValues",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "ExternalId",
                table: "RoutineTestFieldValues",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "DateLastModified",
                table: "RoutineTestFieldValues",
                newName: "DateSyncCreated");

            migrationBuilder.RenameColumn(
                name: "DateAdded",
                table: "RoutineTestFieldValues",
                newName: "DateModified");

            // RoutineTestFieldDefinitions follows RoutineTestFieldValues, with one extra rename:
            // Type becomes IsFailing.
            migrationBuilder.RenameColumn(
                name: "Type",
                table: "RoutineTestFieldDefinitions",
                newName: "IsFailing");

            migrationBuilder.RenameColumn(
                name: "IsSyncReady",
                table: "RoutineTestFieldDefinitions",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "ExternalId",
                table: "RoutineTestFieldDefinitions",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "DateLastModified",
                table: "RoutineTestFieldDefinitions",
                newName: "DateSyncCreated");

            migrationBuilder.RenameColumn(
                name: "DateAdded",
                table: "RoutineTestFieldDefinitions",
                newName: "DateModified");

            // ReturnChecks has five renames here. IsDeleted and a NOT NULL ReturnCheckType text
            // column are added later, each with a default that fills the existing rows.
            migrationBuilder.RenameColumn(
                name: "SyncResolutionMasterVersion",
                table: "ReturnChecks",
                newName: "MaxDuration");

            migrationBuilder.RenameColumn(
                name: "MaxAge",
                table: "ReturnChecks",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "LastSynced",
                table: "ReturnChecks",
                newName: "DateSyncCreated");

            migrationBuilder.RenameColumn(
                name: "DateDeletedMaster",
                table: "ReturnChecks",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "DateDeletedLocal",
                table: "ReturnChecks",
                newName: "SyncSourceCreatedId");

            // RadioactiveSourceWorkingLifeExtensions has eight renames. They produce
            // Interval_Quantity, Interval_ID, Interval_Unit, Duration_ID, the sync-source ids,
            // DateSyncCreated and IsDeleted.
            migrationBuilder.RenameColumn(
                name: "VersionAtSyncModified",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "Interval_Quantity");

            migrationBuilder.RenameColumn(
                name: "VALUE",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "SyncModifiedBy",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "Interval_ID");

            migrationBuilder.RenameColumn(
                name: "SyncCreatedBy",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "Duration_ID");

            migrationBuilder.RenameColumn(
                name: "RevisionAtSyncModified",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "Interval_Unit");

            migrationBuilder.RenameColumn(
                name: "KEY",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "DateSynced",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "DateSyncCreated");

            migrationBuilder.RenameColumn(
                name: "ChangesAreLocalOnly",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "IsDeleted");

            // RadioactiveSourceNuclideRelationships has six renames onto the standard date, delete
            // and sync-source columns.
            migrationBuilder.RenameColumn(
                name: "UserNotes",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "Settings",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "Deleted",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "DateSynced",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "DateRemoteModified",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "DateSyncCreated");

            migrationBuilder.RenameColumn(
                name: "DateDeviceModified",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "DateModified");

            // PassiveDosimetryRecords has twenty-five renames, the longest run here. The Head,
            // LeftArm, RightArm, LeftLeg and RightLeg TLD assignments each end with _ID, _Status
            // and _Dose columns. Each _Status comes from the matching _Reuse column and each _Dose
            // from the matching Confirmed_SN_TLDv2 column.
            migrationBuilder.RenameColumn(
                name: "Status",
                table: "PassiveDosimetryRecords",
                newName: "IssueNumber");

            migrationBuilder.RenameColumn(
                name: "ScheduledDeparture",
                table: "PassiveDosimetryRecords",
                newName: "IssuePeriod");

            migrationBuilder.RenameColumn(
                name: "ScheduledArrival",
                table: "PassiveDosimetryRecords",
                newName: "DateIssued");

            migrationBuilder.RenameColumn(
                name: "Scanner_Name_value",
                table: "PassiveDosimetryRecords",
                newName: "IrrInvestigation");

            migrationBuilder.RenameColumn(
                name: "RightLegTldAssignment_Serial",
                table: "PassiveDosimetryRecords",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "RightLegTldAssignment_Reuse",
                table: "PassiveDosimetryRecords",
                newName: "RightLegTldAssignment_Status");

            migrationBuilder.RenameColumn(
                name: "RightArmTldAssignment_Serial",
                table: "PassiveDosimetryRecords",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "RightArmTldAssignment_Reuse",
                table: "PassiveDosimetryRecords",
                newName: "RightArmTldAssignment_Status");

            migrationBuilder.RenameColumn(
                name: "Notes_Unblinding",
                table: "PassiveDosimetryRecords",
                newName: "DateReturned");

            migrationBuilder.RenameColumn(
                name: "LeftLegTldAssignment_Serial",
                table: "PassiveDosimetryRecords",
                newName: "RightLegTldAssignment_ID");

            migrationBuilder.RenameColumn(
                name: "LeftLegTldAssignment_Reuse",
                table: "PassiveDosimetryRecords",
                newName: "LeftLegTldAssignment_Status");

            migrationBuilder.RenameColumn(
                name: "LeftArmTldAssignment_Serial",
                table: "PassiveDosimetryRecords",
                newName: "RightArmTldAssignment_ID");

            migrationBuilder.RenameColumn(
                name: "LeftArmTldAssignment_Reuse",
                table: "PassiveDosimetryRecords",
                newName: "LeftArmTldAssignment_Status");

            migrationBuilder.RenameColumn(
                name: "HeadTldAssignment_Serial",
                table: "PassiveDosimetryRecords",
                newName: "LeftLegTldAssignment_ID");

            migrationBuilder.RenameColumn(
                name: "HeadTldAssignment_Reuse",
                table: "PassiveDosimetryRecords",
                newName: "HeadTldAssignment_Status");

            migrationBuilder.RenameColumn(
                name: "DateTimeModified",
                table: "PassiveDosimetryRecords",
                newName: "DateModified");

            migrationBuilder.RenameColumn(
                name: "DateTimeCreated",
                table: "PassiveDosimetryRecords",
                newName: "DateCreated");

            migrationBuilder.RenameColumn(
                name: "DateSyncSchemaModified",
                table: "PassiveDosimetryRecords",
                newName: "LeftArmTldAssignment_ID");

            migrationBuilder.RenameColumn(
                name: "DateSyncSchemaCreated",
                table: "PassiveDosimetryRecords",
                newName: "HeadTldAssignment_ID");

            migrationBuilder.RenameColumn(
                name: "Confirmed_SN_TLDv2_RL_13i",
                table: "PassiveDosimetryRecords",
                newName: "RightLegTldAssignment_Dose");

            migrationBuilder.RenameColumn(
                name: "Confirmed_SN_TLDv2_RA_13i",
                table: "PassiveDosimetryRecords",
                newName: "RightArmTldAssignment_Dose");

            migrationBuilder.RenameColumn(
                name: "Confirmed_SN_TLDv2_LL_13i",
                table: "PassiveDosimetryRecords",
                newName: "LeftLegTldAssignment_Dose");

            migrationBuilder.RenameColumn(
                name: "Confirmed_SN_TLDv2_LA_13i",
                table: "PassiveDosimetryRecords",
                newName: "LeftArmTldAssignment_Dose");

            migrationBuilder.RenameColumn(
                name: "Confirmed_SN_TLDv2_H_13i",
                table: "PassiveDosimetryRecords",
                newName: "HeadTldAssignment_Dose");

            migrationBuilder.RenameColumn(
                name: "ConfirmedArrival",
                table: "PassiveDosimetryRecords",
                newName: "DateDeleted");

            // PassbookRecords has ten renames, giving it Type, BookNo, SentOutTime, ReceivedTime
            // and Hp10DoseIn/Hp10DoseOut alongside the delete and sync-source columns.
            migrationBuilder.RenameColumn(
                name: "Status",
                table: "PassbookRecords",
                newName: "Type");

            migrationBuilder.RenameColumn(
                name: "PassbookNumber",
                table: "PassbookRecords",
                newName: "SentOutTime");

            migrationBuilder.RenameColumn(
                name: "OrgId",
                table: "PassbookRecords",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "IsArchived",
                table: "PassbookRecords",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "ExposureHours",
                table: "PassbookRecords",
                newName: "Hp10DoseOut");

            migrationBuilder.RenameColumn(
                name: "DoseReceived",
                table: "PassbookRecords",
                newName: "Hp10DoseIn");

            migrationBuilder.RenameColumn(
                name: "DateSentOut",
                table: "PassbookRecords",
                newName: "ReceivedTime");

            migrationBuilder.RenameColumn(
                name: "DateReceived",
                table: "PassbookRecords",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "DateArchived",
                table: "PassbookRecords",
                newName: "BookNo");

            migrationBuilder.RenameColumn(
                name: "ArchivedById",
                table: "PassbookRecords",
                newName: "SyncSourceCreatedId");

            // OccupationalCategories has six renames; Name becomes Description and IsClassified
            // becomes IsEnabled, next to the usual delete and sync-source columns.
            migrationBuilder.RenameColumn(
                name: "OrgId",
                table: "OccupationalCategories",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "Name",
                table: "OccupationalCategories",
                newName: "Description");

            migrationBuilder.RenameColumn(
                name: "IsClassified",
                table: "OccupationalCategories",
                newName: "IsEnabled");

            migrationBuilder.RenameColumn(
                name: "IsArchived",
                table: "OccupationalCategories",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "DateArchived",
                table: "OccupationalCategories",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "ArchivedById",
                table: "OccupationalCategories",
                newName: "SyncSourceCreatedId");

            // NavBarConfigurations' six underscore-prefixed columns move to the standard date,
            // delete and sync-source names.
            migrationBuilder.RenameColumn(
                name: "_modifiedByUserID",
                table: "NavBarConfigurations",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "_dateModified",
                table: "NavBarConfigurations",
                newName: "DateModified");

            migrationBuilder.RenameColumn(
                name: "_dateCreated",
                table: "NavBarConfigurations",
                newName: "DateCreated");

            migrationBuilder.RenameColumn(
                name: "_createdByUserID",
                table: "NavBarConfigurations",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "_compoundKey",
                table: "NavBarConfigurations",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "_alwaysExclude",
                table: "NavBarConfigurations",
                newName: "IsDeleted");

            // MenuItems has twelve renames. The first six take the same underscore-prefixed set as
            // NavBarConfigurations, but _compoundKey and _alwaysExclude map to Title and
            // IsSysAdminOnly here.
            migrationBuilder.RenameColumn(
                name: "_modifiedByUserID",
                table: "MenuItems",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "_dateModified",
                table: "MenuItems",
                newName: "DateModified");

            migrationBuilder.RenameColumn(
                name: "_dateCreated",
                table: "MenuItems",
                newName: "DateCreated");

            migrationBuilder.RenameColumn(
                name: "_createdByUserID",
                table: "MenuItems",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "_compoundKey",
                table: "MenuItems",
                newName: "Title");

            migrationBuilder.RenameColumn(
                name: "_alwaysExclude",
                table: "MenuItems",
                newName: "IsSysAdminOnly");

            migrationBuilder.RenameColumn(
                name: "Visibility",
                table: "MenuItems",
                newName: "Icon");

            migrationBuilder.RenameColumn(
                name: "Type",
                table: "MenuItems",
                newName: "MenuItemType");

            migrationBuilder.RenameColumn(
                name: "Target",
                table: "MenuItems",
                newName: "Hint");

            migrationBuilder.RenameColumn(
                name: "SortOrder",
                table: "MenuItems",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "MenuText",
                table: "MenuItems",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "ImgBlobID",
                table: "MenuItems",
                newName: "Order");

            // LabelPrinterTemplates has three renames; a NOT NULL DateSyncCreated column is added
            // later with the minimum DateTimeOffset default.
            migrationBuilder.RenameColumn(
                name: "UserCredentialID",
                table: "LabelPrinterTemplates",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "PersonID",
                table: "LabelPrinterTemplates",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "IsSyncSuccessful",
                table: "LabelPrinterTemplates",
                newName: "IsDeleted");

            // LabelPrinters has six renames, including its SyncBatchID becoming LastUpdated, and
            // it also gets DateSyncCreated later.
            migrationBuilder.RenameColumn(
                name: "UserCredentialID",
                table: "LabelPrinters",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "SyncBatchID",
                table: "LabelPrinters",
                newName: "LastUpdated");

            migrationBuilder.RenameColumn(
                name: "SupportsColor",
                table: "LabelPrinters",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "SerialPort",
                table: "LabelPrinters",
                newName: "InitializationCommand");

            migrationBuilder.RenameColumn(
                name: "PersonID",
                table: "LabelPrinters",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "Brand",
                table: "LabelPrinters",
                newName: "FirmwareVersion");

            // GridLayers has nine renames, among them Priority becoming ZIndex and ConfigurationId
            // becoming DataGridConfigurationID.
            migrationBuilder.RenameColumn(
                name: "SyncId",
                table: "GridLayers",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "StudyData",
                table: "GridLayers",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "ProcessingMode",
                table: "GridLayers",
                newName: "DateSyncCreated");

            migrationBuilder.RenameColumn(
                name: "Priority",
                table: "GridLayers",
                newName: "ZIndex");

            migrationBuilder.RenameColumn(
                name: "Name",
                table: "GridLayers",
                newName: "HTMLID");

            migrationBuilder.RenameColumn(
                name: "IsRealTime",
                table: "GridLayers",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "Data",
                table: "GridLayers",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "CreatedAt",
                table: "GridLayers",
                newName: "DateCreated");

            migrationBuilder.RenameColumn(
                name: "ConfigurationId",
                table: "GridLayers",
                newName: "DataGridConfigurationID");

            // FitnessCategories has seven renames, giving it Code, IsRcaAccessBlocked,
            // IsCommentRequired and the standard delete and sync-source columns.
            migrationBuilder.RenameColumn(
                name: "OrgId",
                table: "FitnessCategories",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "Name",
                table: "FitnessCategories",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "IsFit",
                table: "FitnessCategories",
                newName: "IsRcaAccessBlocked");

            migrationBuilder.RenameColumn(
                name: "IsArchived",
                table: "FitnessCategories",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "InhibitEntry",
                table: "FitnessCategories",
                newName: "IsCommentRequired");

            migrationBuilder.RenameColumn(
                name: "DateArchived",
                table: "FitnessCategories",
                newName: "Code");

            migrationBuilder.RenameColumn(
                name: "ArchivedById",
                table: "FitnessCategories",
                newName: "SyncSourceCreatedId");

            // DosePeriodSummaries gets these three renames and no other change.
            migrationBuilder.RenameColumn(
                name: "SyncVector",
                table: "DosePeriodSummaries",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "SyncId",
                table: "DosePeriodSummaries",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "CreatedById",
                table: "DosePeriodSummaries",
                newName: "DateDeleted");

            // CustomProviderDefinitions has ten renames. They do not touch SensorTypeId or
            // CustomerId, whose nullability CustomProviderDefinitionNullability changes
            // separately.
            migrationBuilder.RenameColumn(
                name: "Tags",
                table: "CustomProviderDefinitions",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "SortOrder",
                table: "CustomProviderDefinitions",
                newName: "IsEnabled");

            migrationBuilder.RenameColumn(
                name: "Rowguid",
                table: "CustomProviderDefinitions",
                newName: "DomainId");

            migrationBuilder.RenameColumn(
                name: "JsonData",
                table: "CustomProviderDefinitions",
                newName: "Json");

            migrationBuilder.RenameColumn(
                name: "IsSystemDefault",
                table: "CustomProviderDefinitions",
                newName: "CustomProviderType");

            migrationBuilder.RenameColumn(
                name: "EnterpriseId",
                table: "CustomProviderDefinitions",
                newName: "SyncSourceCreatedId");

            migrationBuilder.RenameColumn(
                name: "DateLastModified",
                table: "CustomProviderDefinitions",
                newName: "DateSyncCreated");

            migrationBuilder.RenameColumn(
                name: "DateClosed",
                table: "CustomProviderDefinitions",
                newName: "DateModified");

            migrationBuilder.RenameColumn(
                name: "CreationDate",
                table: "CustomProviderDefinitions",
                newName: "PollInterval");

            migrationBuilder.RenameColumn(
                name: "AssetApiServiceProviderClass",
                table: "CustomProviderDefinitions",
                newName: "DateDeleted");

            // ChangeHistory has six renames. With EntityClrTypeFullName added later, they supply
            // the ChangeType and EntityClrTypeFullName columns that the composite index created
            // near the end of Up needs.
            migrationBuilder.RenameColumn(
                name: "Source",
                table: "ChangeHistory",
                newName: "DateModified");

            migrationBuilder.RenameColumn(
                name: "RecordedOn",
                table: "ChangeHistory",
                newName: "DateCreated");

            migrationBuilder.RenameColumn(
                name: "PropertyName",
                table: "ChangeHistory",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "OccurrenceID",
                table: "ChangeHistory",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "ExecutedBy",
                table: "ChangeHistory",
                newName: "Changes");

            migrationBuilder.RenameColumn(
                name: "EntityDeleted",
                table: "ChangeHistory",
                newName: "ChangeType");

            // AssetTypeCategoryQualificationTypeRelationships has four renames; its sync-source
            // ids are added later as new nullable columns.
            migrationBuilder.RenameColumn(
                name: "SyncOrigin",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                newName: "DateSyncCreated");

            migrationBuilder.RenameColumn(
                name: "SyncModifiedBy",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                newName: "DateCreated");

            migrationBuilder.RenameColumn(
                name: "IsRequired",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                newName: "IsDeleted");

            migrationBuilder.RenameColumn(
                name: "Field1",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                newName: "DateDeleted");

            // AssetTelemetrySessionRelationships repeats the SyncID, SyncGuid and LogDateTime
            // renames used on TelemetrySessions.
            migrationBuilder.RenameColumn(
                name: "SyncID",
                table: "AssetTelemetrySessionRelationships",
                newName: "SyncSourceModifiedId");

            migrationBuilder.RenameColumn(
                name: "SyncGuid",
                table: "AssetTelemetrySessionRelationships",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "LogDateTime",
                table: "AssetTelemetrySessionRelationships",
                newName: "DateSyncCreated");

            // ViewSettings gains three nullable columns with no default, so existing rows read
            // NULL until written.
            migrationBuilder.AddColumn<bool>(
                name: "AreEventsVisible",
                table: "ViewSettings",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "AreReferencePointsVisible",
                table: "ViewSettings",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "VehicleDashboardViewSettings_SelectedMapId",
                table: "ViewSettings",
                type: "TEXT",
                nullable: true);

            // Gender becomes nullable. SQLite cannot change a column's constraints in place, so
            // the provider rebuilds Users with the new definition and copies the rows; Down
            // restores NOT NULL with default 0.
            migrationBuilder.AlterColumn<int>(
                name: "Gender",
                table: "Users",
                type: "INTEGER",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "INTEGER");

            // CompanyId and DepartmentId are nullable blobs. They get indexes and Restrict foreign
            // keys to Companies and Departments at the end of Up, after every column change is
            // done.
            migrationBuilder.AddColumn<byte[]>(
                name: "CompanyId",
                table: "Users",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "DepartmentId",
                table: "Users",
                type: "BLOB",
                nullable: true);

            // Discriminator is NOT NULL and limited to 21 characters. SQLite requires a non-null
            // default to add it, and that default fills every existing Users row.
            migrationBuilder.AddColumn<string>(
                name: "Discriminator",
                table: "Users",
                type: "TEXT",
                maxLength: 21,
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "Initials",
                table: "Users",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "MiddleName",
                table: "Users",
                type: "TEXT",
                nullable: true);

            // ExamType is NOT NULL with default 0, so every existing medical row reads 0 after the
            // upgrade.
            migrationBuilder.AddColumn<int>(
                name: "ExamType",
                table: "UserMedicals",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // TelemetrySessions gains five columns. DateDeleted and SyncSourceCreatedId are
            // nullable and start NULL.
            migrationBuilder.AddColumn<string>(
                name: "DateDeleted",
                table: "TelemetrySessions",
                type: "TEXT",
                nullable: true);

            // DateStarted is NOT NULL, so every existing session gets the minimum DateTimeOffset
            // text as its start.
            migrationBuilder.AddColumn<string>(
                name: "DateStarted",
                table: "TelemetrySessions",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // DomainId is NOT NULL, so existing sessions take the declared default blob.
            migrationBuilder.AddColumn<byte[]>(
                name: "DomainId",
                table: "TelemetrySessions",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            migrationBuilder.AddColumn<bool>(
                name: "IsDeleted",
                table: "TelemetrySessions",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // Only SyncSourceCreatedId is added, because SyncID was already renamed to
            // SyncSourceModifiedId above.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "TelemetrySessions",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DateDeleted",
                table: "SyncQueue",
                type: "TEXT",
                nullable: true);

            // SyncClientId changes from a NOT NULL INTEGER to a nullable BLOB through a table
            // rebuild that copies the values as stored. A BLOB declared type gives no type
            // conversion in SQLite, so existing integers stay integers. The foreign key to
            // SyncClients.ID is added at the end of Up.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SyncClientId",
                table: "SyncOccurrences",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "INTEGER");

            // ResponseDeleteCount and RequestDeleteCount stay NOT NULL INTEGER but lose their old
            // default of 0; Down puts the default back.
            migrationBuilder.AlterColumn<int>(
                name: "ResponseDeleteCount",
                table: "SyncOccurrences",
                type: "INTEGER",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "INTEGER",
                oldDefaultValue: 0);

            migrationBuilder.AlterColumn<int>(
                name: "RequestDeleteCount",
                table: "SyncOccurrences",
                type: "INTEGER",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "INTEGER",
                oldDefaultValue: 0);

            // IsDeleted is NOT NULL with default false, so every existing occurrence reads as not
            // deleted.
            migrationBuilder.AddColumn<bool>(
                name: "IsDeleted",
                table: "SyncOccurrences",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // SyncHostFullSyncEntries, SyncHostChangeHistory and SyncClientOutboundQueue each gain
            // the same pair: a NOT NULL DateSyncCreated, filled with the minimum DateTimeOffset
            // text for existing rows, and a nullable EntityKey blob.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SyncHostFullSyncEntries",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<byte[]>(
                name: "EntityKey",
                table: "SyncHostFullSyncEntries",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SyncHostChangeHistory",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<byte[]>(
                name: "EntityKey",
                table: "SyncHostChangeHistory",
                type: "BLOB",
                nullable: true);

            // SyncEntryFailures and SyncConflicts gain only DateSyncCreated, with the same
            // minimum-date default.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SyncEntryFailures",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SyncConflicts",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "SyncClientOutboundQueue",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<byte[]>(
                name: "EntityKey",
                table: "SyncClientOutboundQueue",
                type: "BLOB",
                nullable: true);

            // Hp07DoseAlarmThreshold is a REAL column separate from the renamed dose-rate
            // thresholds; existing settings rows read NULL.
            migrationBuilder.AddColumn<double>(
                name: "Hp07DoseAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            // IsIssued is a nullable boolean, so existing SensorResults rows hold NULL rather than
            // false.
            migrationBuilder.AddColumn<bool>(
                name: "IsIssued",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // AlarmValue and the two sync-source ids on SensorResultCheckCriteria are all nullable
            // and take no default.
            migrationBuilder.AddColumn<bool>(
                name: "AlarmValue",
                table: "SensorResultCheckCriteria",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "SensorResultCheckCriteria",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "SensorResultCheckCriteria",
                type: "BLOB",
                nullable: true);

            // RoutineTestFieldValues and RoutineTestFieldDefinitions both gain nullable
            // SyncSourceCreatedId and SyncSourceModifiedId; these start NULL on every row.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "RoutineTestFieldValues",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "RoutineTestFieldValues",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "RoutineTestFieldDefinitions",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "RoutineTestFieldDefinitions",
                type: "BLOB",
                nullable: true);

            // IsDeleted defaults to false for existing return checks.
            migrationBuilder.AddColumn<bool>(
                name: "IsDeleted",
                table: "ReturnChecks",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // ReturnCheckType is NOT NULL and limited to 21 characters; its declared default is
            // what SQLite writes into every existing row.
            migrationBuilder.AddColumn<string>(
                name: "ReturnCheckType",
                table: "ReturnChecks",
                type: "TEXT",
                maxLength: 21,
                nullable: false,
                defaultValue: "");

            // EventTriggerId becomes nullable through a table rebuild; Down makes it NOT NULL
            // again with a default blob.
            migrationBuilder.AlterColumn<byte[]>(
                name: "EventTriggerId",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");

            // Both label printer tables get DateSyncCreated as NOT NULL with the minimum
            // DateTimeOffset default for existing rows.
            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "LabelPrinterTemplates",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateSyncCreated",
                table: "LabelPrinters",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // EventTriggers gains four nullable columns, so existing triggers read NULL for all of
            // them.
            migrationBuilder.AddColumn<string>(
                name: "EventInstructions",
                table: "EventTriggers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "IsBlocking",
                table: "EventTriggers",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "IssueCheckTypeName",
                table: "EventTriggers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "LogicalOperator",
                table: "EventTriggers",
                type: "INTEGER",
                nullable: true);

            // IsOpen and DateClosed on Events become nullable through a rebuild. On rollback they
            // turn NOT NULL again with defaults.
            migrationBuilder.AlterColumn<bool>(
                name: "IsOpen",
                table: "Events",
                type: "INTEGER",
                nullable: true,
                oldClrType: typeof(bool),
                oldType: "INTEGER");

            migrationBuilder.AlterColumn<string>(
                name: "DateClosed",
                table: "Events",
                type: "TEXT",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "TEXT");

            // Events gains nine columns. ActivityId, IssueResultId, UserId and ZoneId are nullable
            // blobs; each gets an index and a foreign key at the end of Up, to
            // issuereturn_Activities, SensorResults, Users and issuereturn_Zones.
            migrationBuilder.AddColumn<byte[]>(
                name: "ActivityId",
                table: "Events",
                type: "BLOB",
                nullable: true);

            // DateIssued is nullable but declares a default. SQLite fills existing rows with a
            // column's default when it is added, so every current event gets the minimum
            // DateTimeOffset text rather than NULL.
            migrationBuilder.AddColumn<string>(
                name: "DateIssued",
                table: "Events",
                type: "TEXT",
                nullable: true,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // EventStatus starts at 0 for every existing event.
            migrationBuilder.AddColumn<int>(
                name: "EventStatus",
                table: "Events",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // EventType is NOT NULL and at most 21 characters; every existing event row gets the
            // value TelemetryEvent.
            migrationBuilder.AddColumn<string>(
                name: "EventType",
                table: "Events",
                type: "TEXT",
                maxLength: 21,
                nullable: false,
                defaultValue: "TelemetryEvent");

            // IsBlocking on Events is NOT NULL with default false, while the IsBlocking added to
            // EventTriggers above is nullable.
            migrationBuilder.AddColumn<bool>(
                name: "IsBlocking",
                table: "Events",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<byte[]>(
                name: "IssueResultId",
                table: "Events",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "Type",
                table: "Events",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "UserId",
                table: "Events",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "ZoneId",
                table: "Events",
                type: "BLOB",
                nullable: true);

            // Endpoints gains four nullable TEXT columns with no default.
            migrationBuilder.AddColumn<string>(
                name: "AccessToken",
                table: "Endpoints",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Host",
                table: "Endpoints",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "SerialEndpoint_Name",
                table: "Endpoints",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ServerUrl",
                table: "Endpoints",
                type: "TEXT",
                nullable: true);

            // EntityClrTypeFullName is nullable with a declared 100-character limit. It has to
            // exist before the composite ChangeHistory index is created further down.
            migrationBuilder.AddColumn<string>(
                name: "EntityClrTypeFullName",
                table: "ChangeHistory",
                type: "TEXT",
                maxLength: 100,
                nullable: true);

            // CategoryId is indexed and tied to AssetTypeCategories with Restrict at the end of
            // Up.
            migrationBuilder.AddColumn<byte[]>(
                name: "CategoryId",
                table: "AssetTypes",
                type: "BLOB",
                nullable: true);

            // Sync-source id pairs go onto the two AssetType relationship tables as new nullable
            // columns, since neither table had columns renamed into these names.
            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceModifiedId",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                type: "BLOB",
                nullable: true);

            // AssetTelemetrySessionRelationships gets IsDeleted (default false) and only
            // SyncSourceCreatedId, because its SyncID was already renamed to SyncSourceModifiedId.
            migrationBuilder.AddColumn<bool>(
                name: "IsDeleted",
                table: "AssetTelemetrySessionRelationships",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<byte[]>(
                name: "SyncSourceCreatedId",
                table: "AssetTelemetrySessionRelationships",
                type: "BLOB",
                nullable: true);

            // Assets gains six nullable self-references: ClosedRadEyeId, OpenRadEyeId, ParentId
            // and three PersonNDosemeterId columns. Each gets an index and a foreign key back to
            // Assets.ID at the end of Up.
            migrationBuilder.AddColumn<byte[]>(
                name: "ClosedRadEyeId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "OpenRadEyeId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "ParentId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "Person1DosemeterId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "Person2DosemeterId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "Person3DosemeterId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            // The new tables are created after the column changes, in an order where each table's
            // foreign-key targets already exist: LiveFeedStatuses and MediaServers come before
            // LiveFeeds, which references both. SQLite declares foreign keys inside CREATE TABLE,
            // so the new tables carry their constraints here. LiveFeedStatuses has none.
            migrationBuilder.CreateTable(
                name: "LiveFeedStatuses",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    PathStatus = table.Column<int>(type: "INTEGER", nullable: false),
                    PtzStatus = table.Column<int>(type: "INTEGER", nullable: false),
                    SupportsPanTilt = table.Column<bool>(type: "INTEGER", nullable: false),
                    SupportsZoom = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // ID is a BLOB primary key; the NOT NULL date columns above take the
                    // minimum-date default when an insert omits them.
                    table.PrimaryKey("PK_LiveFeedStatuses", x => x.ID);
                });

            // MapLayers has optional CustomerId and FacilityId, both Restrict: a customer or
            // facility that still has map layers cannot be deleted. DomainId is required but has
            // no foreign key.
            migrationBuilder.CreateTable(
                name: "MapLayers",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    LayerId = table.Column<string>(type: "TEXT", nullable: true),
                    MapType = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Token = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MapLayers", x => x.ID);
                    table.ForeignKey(
                        name: "FK_MapLayers_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_MapLayers_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // MediaServers holds its connection settings as plain columns. Like MapLayers, it
            // references Customers and Facilities with Restrict.
            migrationBuilder.CreateTable(
                name: "MediaServers",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    AuthenticationType = table.Column<int>(type: "INTEGER", nullable: false),
                    ContentPort = table.Column<int>(type: "INTEGER", nullable: false),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Host = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    MediaServerType = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Password = table.Column<string>(type: "TEXT", nullable: true),
                    Port = table.Column<int>(type: "INTEGER", nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Token = table.Column<string>(type: "TEXT", nullable: true),
                    UserName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MediaServers", x => x.ID);
                    table.ForeignKey(
                        name: "FK_MediaServers_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_MediaServers_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SamplePointRequests requires SensorId, which references Assets, and has optional
            // links to SamplePoints and ReferencePoints. SamplePointRequestType is NOT NULL with a
            // 34-character limit and no default, so every insert must supply it.
            migrationBuilder.CreateTable(
                name: "SamplePointRequests",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Latitude = table.Column<double>(type: "REAL", nullable: true),
                    Longitude = table.Column<double>(type: "REAL", nullable: true),
                    ReferencePointId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SamplePointId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SamplePointRequestType = table.Column<string>(type: "TEXT", maxLength: 34, nullable: false),
                    SensorId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    State = table.Column<int>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    X = table.Column<double>(type: "REAL", nullable: true),
                    Y = table.Column<double>(type: "REAL", nullable: true),
                    Z = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SamplePointRequests", x => x.ID);
                    // Restrict: an asset still used as a request's sensor cannot be deleted while
                    // the request exists.
                    table.ForeignKey(
                        name: "FK_SamplePointRequests_Assets_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_SamplePointRequests_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_SamplePointRequests_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Unlike the other foreign keys on new tables, this one cascades: deleting a
                    // ReferencePoints row deletes the sample point requests that reference it.
                    table.ForeignKey(
                        name: "FK_SamplePointRequests_ReferencePoints_ReferencePointId",
                        column: x => x.ReferencePointId,
                        principalTable: "ReferencePoints",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_SamplePointRequests_SamplePoints_SamplePointId",
                        column: x => x.SamplePointId,
                        principalTable: "SamplePoints",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // LiveFeeds is created last among the new tables because it references
            // LiveFeedStatuses and MediaServers. Both MediaServerId and StatusId are required.
            migrationBuilder.CreateTable(
                name: "LiveFeeds",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    MediaServerId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    PathName = table.Column<string>(type: "TEXT", nullable: true),
                    PtzIpAddress = table.Column<string>(type: "TEXT", nullable: true),
                    PtzPassword = table.Column<string>(type: "TEXT", nullable: true),
                    PtzProtocol = table.Column<int>(type: "INTEGER", nullable: false),
                    PtzUserName = table.Column<string>(type: "TEXT", nullable: true),
                    RtspEndpoint = table.Column<string>(type: "TEXT", nullable: true),
                    StatusId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LiveFeeds", x => x.ID);
                    table.ForeignKey(
                        name: "FK_LiveFeeds_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_LiveFeeds_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // With the unique index on StatusId created below, each status row can belong
                    // to at most one live feed.
                    table.ForeignKey(
                        name: "FK_LiveFeeds_LiveFeedStatuses_StatusId",
                        column: x => x.StatusId,
                        principalTable: "LiveFeedStatuses",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_LiveFeeds_MediaServers_MediaServerId",
                        column: x => x.MediaServerId,
                        principalTable: "MediaServers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Indexes are created only after the columns and tables they cover exist. Users gets
            // one non-unique index for each of its two new foreign-key columns.
            migrationBuilder.CreateIndex(
                name: "IX_Users_CompanyId",
                table: "Users",
                column: "CompanyId");

            migrationBuilder.CreateIndex(
                name: "IX_Users_DepartmentId",
                table: "Users",
                column: "DepartmentId");

            // Each of the four new nullable reference columns on Events gets its own index, which
            // the foreign keys added below will use.
            migrationBuilder.CreateIndex(
                name: "IX_Events_ActivityId",
                table: "Events",
                column: "ActivityId");

            migrationBuilder.CreateIndex(
                name: "IX_Events_IssueResultId",
                table: "Events",
                column: "IssueResultId");

            migrationBuilder.CreateIndex(
                name: "IX_Events_UserId",
                table: "Events",
                column: "UserId");

            migrationBuilder.CreateIndex(
                name: "IX_Events_ZoneId",
                table: "Events",
                column: "ZoneId");

            // A composite index over ChangeType (renamed from EntityDeleted), the added
            // EntityClrTypeFullName and Timestamp. Like any such index, it serves lookups that
            // filter on a leading prefix of these columns in this order.
            migrationBuilder.CreateIndex(
                name: "IX_ChangeHistory_ChangeType_EntityClrTypeFullName_Timestamp",
                table: "ChangeHistory",
                columns: new[] { "ChangeType", "EntityClrTypeFullName", "Timestamp" });

            migrationBuilder.CreateIndex(
                name: "IX_AssetTypes_CategoryId",
                table: "AssetTypes",
                column: "CategoryId");

            // One index for each of the six self-referencing columns added to Assets.
            migrationBuilder.CreateIndex(
                name: "IX_Assets_ClosedRadEyeId",
                table: "Assets",
                column: "ClosedRadEyeId");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_OpenRadEyeId",
                table: "Assets",
                column: "OpenRadEyeId");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_ParentId",
                table: "Assets",
                column: "ParentId");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_Person1DosemeterId",
                table: "Assets",
                column: "Person1DosemeterId");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_Person2DosemeterId",
                table: "Assets",
                column: "Person2DosemeterId");

            migrationBuilder.CreateIndex(
                name: "IX_Assets_Person3DosemeterId",
                table: "Assets",
                column: "Person3DosemeterId");

            // Each new table gets an index on DateSyncModified and on every one of its foreign-key
            // columns.
            migrationBuilder.CreateIndex(
                name: "IX_LiveFeeds_CustomerId",
                table: "LiveFeeds",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_LiveFeeds_DateSyncModified",
                table: "LiveFeeds",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_LiveFeeds_FacilityId",
                table: "LiveFeeds",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_LiveFeeds_MediaServerId",
                table: "LiveFeeds",
                column: "MediaServerId");

            // Unique: two live feeds cannot share one LiveFeedStatuses row. Because StatusId is
            // also required, each feed has exactly one status and each status at most one feed.
            migrationBuilder.CreateIndex(
                name: "IX_LiveFeeds_StatusId",
                table: "LiveFeeds",
                column: "StatusId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_LiveFeedStatuses_DateSyncModified",
                table: "LiveFeedStatuses",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_MapLayers_CustomerId",
                table: "MapLayers",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_MapLayers_DateSyncModified",
                table: "MapLayers",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_MapLayers_FacilityId",
                table: "MapLayers",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_MediaServers_CustomerId",
                table: "MediaServers",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_MediaServers_DateSyncModified",
                table: "MediaServers",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_MediaServers_FacilityId",
                table: "MediaServers",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_CustomerId",
                table: "SamplePointRequests",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_DateSyncModified",
                table: "SamplePointRequests",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_FacilityId",
                table: "SamplePointRequests",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_ReferencePointId",
                table: "SamplePointRequests",
                column: "ReferencePointId");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_SamplePointId",
                table: "SamplePointRequests",
                column: "SamplePointId");

            migrationBuilder.CreateIndex(
                name: "IX_SamplePointRequests_SensorId",
                table: "SamplePointRequests",
                column: "SensorId");

            // Foreign keys on existing tables come last, after their columns and indexes exist.
            // SQLite cannot add a constraint to an existing table, so the provider rebuilds the
            // table to include it. With no onDelete given, these self-references use
            // ReferentialAction.NoAction: while foreign keys are enforced, deleting an asset fails
            // if another asset still points at it.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_ClosedRadEyeId",
                table: "Assets",
                column: "ClosedRadEyeId",
                principalTable: "Assets",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_OpenRadEyeId",
                table: "Assets",
                column: "OpenRadEyeId",
                principalTable: "Assets",
                principalColumn: "ID");

            // ParentId is the only Assets self-reference that states Restrict rather than taking
            // the default action.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_ParentId",
                table: "Assets",
                column: "ParentId",
                principalTable: "Assets",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_Person1DosemeterId",
                table: "Assets",
                column: "Person1DosemeterId",
                principalTable: "Assets",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_Person2DosemeterId",
                table: "Assets",
                column: "Person2DosemeterId",
                principalTable: "Assets",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Assets_Person3DosemeterId",
                table: "Assets",
                column: "Person3DosemeterId",
                principalTable: "Assets",
                principalColumn: "ID");

            // Restrict: an asset type category cannot be deleted while asset types still reference
            // it.
            migrationBuilder.AddForeignKey(
                name: "FK_AssetTypes_AssetTypeCategories_CategoryId",
                table: "AssetTypes",
                column: "CategoryId",
                principalTable: "AssetTypeCategories",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // The four Events foreign keys give no onDelete, so they take the default NoAction. A
            // NULL in any of these columns is not checked.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_SensorResults_IssueResultId",
                table: "Events",
                column: "IssueResultId",
                principalTable: "SensorResults",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_Events_Users_UserId",
                table: "Events",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_Events_issuereturn_Activities_ActivityId",
                table: "Events",
                column: "ActivityId",
                principalTable: "issuereturn_Activities",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_Events_issuereturn_Zones_ZoneId",
                table: "Events",
                column: "ZoneId",
                principalTable: "issuereturn_Zones",
                principalColumn: "ID");

            // Notifications.SamplePointId gets a cascading foreign key: deleting a sample point
            // also deletes its notifications.
            migrationBuilder.AddForeignKey(
                name: "FK_Notifications_SamplePoints_SamplePointId",
                table: "Notifications",
                column: "SamplePointId",
                principalTable: "SamplePoints",
                principalColumn: "ID",
                onDelete: ReferentialAction.Cascade);

            // This can only be added now that SyncClientId is a nullable BLOB. Rows whose
            // SyncClientId is NULL are not checked against SyncClients.
            migrationBuilder.AddForeignKey(
                name: "FK_SyncOccurrences_SyncClients_SyncClientId",
                table: "SyncOccurrences",
                column: "SyncClientId",
                principalTable: "SyncClients",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // Users gets Restrict links to Companies and Departments: neither can be deleted while
            // users reference it.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_Companies_CompanyId",
                table: "Users",
                column: "CompanyId",
                principalTable: "Companies",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Users_Departments_DepartmentId",
                table: "Users",
                column: "DepartmentId",
                principalTable: "Departments",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down undoes Up in reverse dependency order. The foreign keys are dropped first,
            // because the columns and tables they tie together are dropped or changed afterwards.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_ClosedRadEyeId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_OpenRadEyeId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_ParentId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_Person1DosemeterId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_Person2DosemeterId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_Person3DosemeterId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_AssetTypes_AssetTypeCategories_CategoryId",
                table: "AssetTypes");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_SensorResults_IssueResultId",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_Users_UserId",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_issuereturn_Activities_ActivityId",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_issuereturn_Zones_ZoneId",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Notifications_SamplePoints_SamplePointId",
                table: "Notifications");

            migrationBuilder.DropForeignKey(
                name: "FK_SyncOccurrences_SyncClients_SyncClientId",
                table: "SyncOccurrences");

            migrationBuilder.DropForeignKey(
                name: "FK_Users_Companies_CompanyId",
                table: "Users");

            migrationBuilder.DropForeignKey(
                name: "FK_Users_Departments_DepartmentId",
                table: "Users");

            // LiveFeeds is dropped before LiveFeedStatuses and MediaServers, which it references.
            // Dropping a table discards all its rows.
            migrationBuilder.DropTable(
                name: "LiveFeeds");

            migrationBuilder.DropTable(
                name: "MapLayers");

            // SamplePointRequests goes before any of the tables it references are altered back;
            // its cascade from ReferencePoints disappears with it.
            migrationBuilder.DropTable(
                name: "SamplePointRequests");

            migrationBuilder.DropTable(
                name: "LiveFeedStatuses");

            migrationBuilder.DropTable(
                name: "MediaServers");

            // Indexes on the columns Up added are dropped before those columns. This includes the
            // ChangeHistory composite index, which also covers the ChangeType column renamed back
            // further down.
            migrationBuilder.DropIndex(
                name: "IX_Users_CompanyId",
                table: "Users");

            migrationBuilder.DropIndex(
                name: "IX_Users_DepartmentId",
                table: "Users");

            migrationBuilder.DropIndex(
                name: "IX_Events_ActivityId",
                table: "Events");

            migrationBuilder.DropIndex(
                name: "IX_Events_IssueResultId",
                table: "Events");

            migrationBuilder.DropIndex(
                name: "IX_Events_UserId",
                table: "Events");

            migrationBuilder.DropIndex(
                name: "IX_Events_ZoneId",
                table: "Events");

            migrationBuilder.DropIndex(
                name: "IX_ChangeHistory_ChangeType_EntityClrTypeFullName_Timestamp",
                table: "ChangeHistory");

            migrationBuilder.DropIndex(
                name: "IX_AssetTypes_CategoryId",
                table: "AssetTypes");

            migrationBuilder.DropIndex(
                name: "IX_Assets_ClosedRadEyeId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_OpenRadEyeId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_ParentId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_Person1DosemeterId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_Person2DosemeterId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_Person3DosemeterId",
                table: "Assets");

            // Every column Up added is dropped here with its data, so none of these values survive
            // a rollback.
            migrationBuilder.DropColumn(
                name: "AreEventsVisible",
                table: "ViewSettings");

            migrationBuilder.DropColumn(
                name: "AreReferencePointsVisible",
                table: "ViewSettings");

            migrationBuilder.DropColumn(
                name: "VehicleDashboardViewSettings_SelectedMapId",
                table: "ViewSettings");

            // Users' CompanyId and DepartmentId go only after their foreign keys and indexes were
            // removed above.
            migrationBuilder.DropColumn(
                name: "CompanyId",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "DepartmentId",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "Discriminator",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "Initials",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "MiddleName",
                table: "Users");

            // ExamType values recorded after the upgrade are discarded on rollback.
            migrationBuilder.DropColumn(
                name: "ExamType",
                table: "UserMedicals");

            // TelemetrySessions loses the five columns Up added. Its renamed columns return to
            // their old names further down.
            migrationBuilder.DropColumn(
                name: "DateDeleted",
                table: "TelemetrySessions");

            migrationBuilder.DropColumn(
                name: "DateStarted",
                table: "TelemetrySessions");

            migrationBuilder.DropColumn(
                name: "DomainId",
                table: "TelemetrySessions");

            migrationBuilder.DropColumn(
                name: "IsDeleted",
                table: "TelemetrySessions");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "TelemetrySessions");

            migrationBuilder.DropColumn(
                name: "DateDeleted",
                table: "SyncQueue");

            migrationBuilder.DropColumn(
                name: "IsDeleted",
                table: "SyncOccurrences");

            // The DateSyncCreated and EntityKey pair is dropped from each of the three sync tables
            // that received it.
            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SyncHostFullSyncEntries");

            migrationBuilder.DropColumn(
                name: "EntityKey",
                table: "SyncHostFullSyncEntries");

            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SyncHostChangeHistory");

            migrationBuilder.DropColumn(
                name: "EntityKey",
                table: "SyncHostChangeHistory");

            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SyncEntryFailures");

            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SyncConflicts");

            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "SyncClientOutboundQueue");

            migrationBuilder.DropColumn(
                name: "EntityKey",
                table: "SyncClientOutboundQueue");

            migrationBuilder.DropColumn(
                name: "Hp07DoseAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "IsIssued",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "AlarmValue",
                table: "SensorResultCheckCriteria");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "SensorResultCheckCriteria");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "SensorResultCheckCriteria");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "RoutineTestFieldValues");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "RoutineTestFieldValues");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "RoutineTestFieldDefinitions");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "RoutineTestFieldDefinitions");

            migrationBuilder.DropColumn(
                name: "IsDeleted",
                table: "ReturnChecks");

            migrationBuilder.DropColumn(
                name: "ReturnCheckType",
                table: "ReturnChecks");

            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "LabelPrinterTemplates");

            migrationBuilder.DropColumn(
                name: "DateSyncCreated",
                table: "LabelPrinters");

            migrationBuilder.DropColumn(
                name: "EventInstructions",
                table: "EventTriggers");

            migrationBuilder.DropColumn(
                name: "IsBlocking",
                table: "EventTriggers");

            migrationBuilder.DropColumn(
                name: "IssueCheckTypeName",
                table: "EventTriggers");

            migrationBuilder.DropColumn(
                name: "LogicalOperator",
                table: "EventTriggers");

            // The nine Events columns are dropped after their foreign keys and indexes, in the
            // same order Up added them.
            migrationBuilder.DropColumn(
                name: "ActivityId",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "DateIssued",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "EventStatus",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "EventType",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "IsBlocking",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "IssueResultId",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "Type",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "UserId",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "ZoneId",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "AccessToken",
                table: "Endpoints");

            migrationBuilder.DropColumn(
                name: "Host",
                table: "Endpoints");

            migrationBuilder.DropColumn(
                name: "SerialEndpoint_Name",
                table: "Endpoints");

            migrationBuilder.DropColumn(
                name: "ServerUrl",
                table: "Endpoints");

            migrationBuilder.DropColumn(
                name: "EntityClrTypeFullName",
                table: "ChangeHistory");

            migrationBuilder.DropColumn(
                name: "CategoryId",
                table: "AssetTypes");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "AssetTypeRoutineTestDefinitionRelationships");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "AssetTypeRoutineTestDefinitionRelationships");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "AssetTypeCategoryQualificationTypeRelationships");

            migrationBuilder.DropColumn(
                name: "SyncSourceModifiedId",
                table: "AssetTypeCategoryQualificationTypeRelationships");

            migrationBuilder.DropColumn(
                name: "IsDeleted",
                table: "AssetTelemetrySessionRelationships");

            migrationBuilder.DropColumn(
                name: "SyncSourceCreatedId",
                table: "AssetTelemetrySessionRelationships");

            // The six Assets self-reference columns can go now, because their foreign keys and
            // indexes were dropped at the start of Down.
            migrationBuilder.DropColumn(
                name: "ClosedRadEyeId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "OpenRadEyeId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "ParentId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "Person1DosemeterId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "Person2DosemeterId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "Person3DosemeterId",
                table: "Assets");

            // The renames back come after the column drops and mirror Up's renames, so each column
            // returns to its old name with whatever values it holds at rollback time.
            migrationBuilder.RenameColumn(
                name: "Y",
                table: "WidgetConfiguration",
                newName: "Position_Y");

            migrationBuilder.RenameColumn(
                name: "X",
                table: "WidgetConfiguration",
                newName: "Position_X");

            migrationBuilder.RenameColumn(
                name: "Width",
                table: "WidgetConfiguration",
                newName: "Position_Width");

            migrationBuilder.RenameColumn(
                name: "Opacity",
                table: "WidgetConfiguration",
                newName: "Position_Rotation");

            migrationBuilder.RenameColumn(
                name: "Height",
                table: "WidgetConfiguration",
                newName: "Position_Layer");

            migrationBuilder.RenameColumn(
                name: "AutoPosition",
                table: "WidgetConfiguration",
                newName: "Position_Height");

            // UserMedicals' sync-source ids return to OrgId and ArchivedById.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "UserMedicals",
                newName: "OrgId");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "UserMedicals",
                newName: "ArchivedById");

            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "UserMedicalFitnessCategoryRelationships",
                newName: "OrgId");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "UserMedicalFitnessCategoryRelationships",
                newName: "ArchivedById");

            migrationBuilder.RenameColumn(
                name: "Remark",
                table: "UserMedicalFitnessCategoryRelationships",
                newName: "Notes");

            // TelemetrySessions' renamed columns go back to SyncID, LogDateTime and SyncGuid; the
            // columns Up added to this table were already dropped above.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "TelemetrySessions",
                newName: "SyncID");

            migrationBuilder.RenameColumn(
                name: "DateSyncCreated",
                table: "TelemetrySessions",
                newName: "LogDateTime");

            migrationBuilder.RenameColumn(
                name: "DateEnded",
                table: "TelemetrySessions",
                newName: "SyncGuid");

            // SyncQueue's seven renames are undone.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "SyncQueue",
                newName: "EntityData");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "SyncQueue",
                newName: "AuditEntryData");

            migrationBuilder.RenameColumn(
                name: "SyncEntry",
                table: "SyncQueue",
                newName: "ErrorMessage");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "SyncQueue",
                newName: "IsExport");

            migrationBuilder.RenameColumn(
                name: "DateSyncCreated",
                table: "SyncQueue",
                newName: "LastModified");

            migrationBuilder.RenameColumn(
                name: "DateModified",
                table: "SyncQueue",
                newName: "DateTimeCreated");

            migrationBuilder.RenameColumn(
                name: "DateCreated",
                table: "SyncQueue",
                newName: "DateSyncCommitted");

            // SyncOccurrences' ten renames are undone; SyncClientId's type change is reversed
            // later, once the renames are done.
            migrationBuilder.RenameColumn(
                name: "SyncState",
                table: "SyncOccurrences",
                newName: "Waiting");

            migrationBuilder.RenameColumn(
                name: "SyncHostUrl",
                table: "SyncOccurrences",
                newName: "Zones");

            migrationBuilder.RenameColumn(
                name: "ResponseNewCount",
                table: "SyncOccurrences",
                newName: "TargetVersion");

            migrationBuilder.RenameColumn(
                name: "ResponseModifyCount",
                table: "SyncOccurrences",
                newName: "TargetType");

            migrationBuilder.RenameColumn(
                name: "RequestNewCount",
                table: "SyncOccurrences",
                newName: "TargetId");

            migrationBuilder.RenameColumn(
                name: "RequestModifyCount",
                table: "SyncOccurrences",
                newName: "Record");

            migrationBuilder.RenameColumn(
                name: "HostTimestamp",
                table: "SyncOccurrences",
                newName: "UpdateType");

            migrationBuilder.RenameColumn(
                name: "ErrorMessage",
                table: "SyncOccurrences",
                newName: "PayloadHash");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "SyncOccurrences",
                newName: "Module");

            migrationBuilder.RenameColumn(
                name: "ClientTimestamp",
                table: "SyncOccurrences",
                newName: "Timestamp");

            // The three SyncHostFullSyncEntries renames are undone; EntityData and
            // SyncedPayloadProperties are re-added further down.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "SyncHostFullSyncEntries",
                newName: "EntityType");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "SyncHostFullSyncEntries",
                newName: "EntityPrimaryKeyValue");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "SyncHostFullSyncEntries",
                newName: "IsWinning");

            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "SyncHostChangeHistory",
                newName: "EntityType");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "SyncHostChangeHistory",
                newName: "EntityPrimaryKeyValue");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "SyncHostChangeHistory",
                newName: "IsWinning");

            // SyncFailures' five renames are undone, which is this migration's only change to that
            // table.
            migrationBuilder.RenameColumn(
                name: "SyncEntryPair",
                table: "SyncFailures",
                newName: "Type");

            migrationBuilder.RenameColumn(
                name: "Reason",
                table: "SyncFailures",
                newName: "StackTrace");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "SyncFailures",
                newName: "Retry");

            migrationBuilder.RenameColumn(
                name: "EntityClrTypeFullName",
                table: "SyncFailures",
                newName: "Message");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "SyncFailures",
                newName: "Error");

            // Twenty-two renames restore SyncEntryFailures' old names. OutboundClientId, dropped
            // in Up, is re-added further down.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "SyncEntryFailures",
                newName: "SyncEntryEntityData");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "SyncEntryFailures",
                newName: "OutboundEntityData");

            migrationBuilder.RenameColumn(
                name: "State",
                table: "SyncEntryFailures",
                newName: "SyncOperationId");

            migrationBuilder.RenameColumn(
                name: "RetryCount",
                table: "SyncEntryFailures",
                newName: "NumAttempts");

            migrationBuilder.RenameColumn(
                name: "OperationDirection",
                table: "SyncEntryFailures",
                newName: "IsWinning");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "SyncEntryFailures",
                newName: "ChangeType");

            migrationBuilder.RenameColumn(
                name: "HostEntityInfo_entityJson",
                table: "SyncEntryFailures",
                newName: "TransportExceptionMessage");

            migrationBuilder.RenameColumn(
                name: "HostEntityInfo_EntityKey",
                table: "SyncEntryFailures",
                newName: "EntityType");

            migrationBuilder.RenameColumn(
                name: "HostEntityInfo_EntityId",
                table: "SyncEntryFailures",
                newName: "TransportExceptionDetail");

            migrationBuilder.RenameColumn(
                name: "HostEntityInfo_EntityClrTypeFullName",
                table: "SyncEntryFailures",
                newName: "SyncedPayloadProperties");

            migrationBuilder.RenameColumn(
                name: "HostEntityInfo_ChangeType",
                table: "SyncEntryFailures",
                newName: "SyncEntryChangeType");

            migrationBuilder.RenameColumn(
                name: "HostEntityInfo_ChangeNo",
                table: "SyncEntryFailures",
                newName: "SyncEntryChangeNo");

            migrationBuilder.RenameColumn(
                name: "ExceptionInfo_StackTrace",
                table: "SyncEntryFailures",
                newName: "SyncedPayloadFailedOperationData");

            migrationBuilder.RenameColumn(
                name: "ExceptionInfo_Message",
                table: "SyncEntryFailures",
                newName: "SyncedPayloadChangedProperties");

            migrationBuilder.RenameColumn(
                name: "ExceptionInfo_FullTypeName",
                table: "SyncEntryFailures",
                newName: "SyncEntryEntityPrimaryKeyValue");

            migrationBuilder.RenameColumn(
                name: "EntityTypeName",
                table: "SyncEntryFailures",
                newName: "SyncEntryEntityClrTypeFullName");

            migrationBuilder.RenameColumn(
                name: "ClientEntityInfo_entityJson",
                table: "SyncEntryFailures",
                newName: "SyncEntryClientId");

            migrationBuilder.RenameColumn(
                name: "ClientEntityInfo_EntityKey",
                table: "SyncEntryFailures",
                newName: "EntityId");

            migrationBuilder.RenameColumn(
                name: "ClientEntityInfo_EntityId",
                table: "SyncEntryFailures",
                newName: "OutboundEntityPrimaryKeyValue");

            migrationBuilder.RenameColumn(
                name: "ClientEntityInfo_EntityClrTypeFullName",
                table: "SyncEntryFailures",
                newName: "OutboundEntityClrTypeFullName");

            migrationBuilder.RenameColumn(
                name: "ClientEntityInfo_ChangeType",
                table: "SyncEntryFailures",
                newName: "OutboundChangeType");

            migrationBuilder.RenameColumn(
                name: "ClientEntityInfo_ChangeNo",
                table: "SyncEntryFailures",
                newName: "OutboundChangeNo");

            // SyncConflicts' ten renames are undone; OriginatorClientOperationData comes back
            // later as nullable TEXT.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "SyncConflicts",
                newName: "HostOperationException");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "SyncConflicts",
                newName: "HostOperationData");

            migrationBuilder.RenameColumn(
                name: "Status",
                table: "SyncConflicts",
                newName: "OrignatorClientChangeNo");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "SyncConflicts",
                newName: "IsResolved");

            migrationBuilder.RenameColumn(
                name: "HostEntityId",
                table: "SyncConflicts",
                newName: "OriginatorClientId");

            migrationBuilder.RenameColumn(
                name: "HostChangeType",
                table: "SyncConflicts",
                newName: "ConflictingHostChangeNo");

            migrationBuilder.RenameColumn(
                name: "EntityTypeName",
                table: "SyncConflicts",
                newName: "SyncedEntityTypeFullName");

            migrationBuilder.RenameColumn(
                name: "EntityClrTypeFullName",
                table: "SyncConflicts",
                newName: "OriginatorClientTransactionId");

            migrationBuilder.RenameColumn(
                name: "ClientEntityId",
                table: "SyncConflicts",
                newName: "ConflictEntityId");

            migrationBuilder.RenameColumn(
                name: "ClientChangeType",
                table: "SyncConflicts",
                newName: "ChangeType");

            // SyncClients' five renames are undone.
            migrationBuilder.RenameColumn(
                name: "MachineName",
                table: "SyncClients",
                newName: "Name");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "SyncClients",
                newName: "Enabled");

            migrationBuilder.RenameColumn(
                name: "EfMigrationId",
                table: "SyncClients",
                newName: "ClientUserName");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "SyncClients",
                newName: "ClientPlatform");

            migrationBuilder.RenameColumn(
                name: "ApplicationVersion",
                table: "SyncClients",
                newName: "ClientIpAddress");

            // SyncClientOutboundQueue's three renames are undone, matching the SyncHost tables.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "SyncClientOutboundQueue",
                newName: "EntityType");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "SyncClientOutboundQueue",
                newName: "EntityPrimaryKeyValue");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "SyncClientOutboundQueue",
                newName: "IsWinning");

            // SensorSettings' thresholds return to their scalar names after Hp07DoseAlarmThreshold
            // was dropped above.
            migrationBuilder.RenameColumn(
                name: "Hp07DoseRateWarningThreshold",
                table: "SensorSettings",
                newName: "HpNScalar");

            migrationBuilder.RenameColumn(
                name: "Hp07DoseRateAlarmThreshold",
                table: "SensorSettings",
                newName: "Hp07Scalar");

            // SensorResultCheckCriteria's three renames are undone; LastSynced and Type are
            // re-added later with defaults.
            migrationBuilder.RenameColumn(
                name: "ThresholdValue",
                table: "SensorResultCheckCriteria",
                newName: "AbsoluteTolerance");

            migrationBuilder.RenameColumn(
                name: "PropertyName",
                table: "SensorResultCheckCriteria",
                newName: "SyncResolutionMasterVersion");

            migrationBuilder.RenameColumn(
                name: "ComparisonType",
                table: "SensorResultCheckCriteria",
                newName: "Ordinal");

            // ScenarioMeasurementGroupSensorReferences' seven renames are undone.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "ModifierReference");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "CreatorReference");

            migrationBuilder.RenameColumn(
                name: "SensorId",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "SensorReference");

            migrationBuilder.RenameColumn(
                name: "ScenarioMeasurementGroupId",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "ScenarioMeasurementGroupReference");

            migrationBuilder.RenameColumn(
                name: "DateModified",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "DateSyncUploaded");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "Annotation");

            migrationBuilder.RenameColumn(
                name: "DateCreated",
                table: "ScenarioMeasurementGroupSensorReferences",
                newName: "DateSyncProcessed");

            // The RoutineTestFieldValues and RoutineTestFieldDefinitions renames are undone,
            // including IsFailing back to Type.
            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "RoutineTestFieldValues",
                newName: "IsSyncReady");

            migrationBuilder.RenameColumn(
                name: "DateSyncCreated",
                table: "RoutineTestFieldValues",
                newName: "DateLastModified");

            migrationBuilder.RenameColumn(
                name: "DateModified",
                table: "RoutineTestFieldValues",
                newName: "DateAdded");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "RoutineTestFieldValues",
                newName: "ExternalId");

            migrationBuilder.RenameColumn(
                name: "IsFailing",
                table: "RoutineTestFieldDefinitions",
                newName: "Type");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "RoutineTestFieldDefinitions",
                newName: "IsSyncReady");

            migrationBuilder.RenameColumn(
                name: "DateSyncCreated",
                table: "RoutineTestFieldDefinitions",
                newName: "DateLastModified");

            migrationBuilder.RenameColumn(
                name: "DateModified",
                table: "RoutineTestFieldDefinitions",
                newName: "DateAdded");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "RoutineTestFieldDefinitions",
                newName: "ExternalId");

            // ReturnChecks' five renames are undone; PowerOnTime is re-added later.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "ReturnChecks",
                newName: "DateDeletedMaster");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "ReturnChecks",
                newName: "DateDeletedLocal");

            migrationBuilder.RenameColumn(
                name: "MaxDuration",
                table: "ReturnChecks",
                newName: "SyncResolutionMasterVersion");

            migrationBuilder.RenameColumn(
                name: "DateSyncCreated",
                table: "ReturnChecks",
                newName: "LastSynced");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "ReturnChecks",
                newName: "MaxAge");

            // RadioactiveSourceWorkingLifeExtensions' eight renames are undone, restoring KEY and
            // VALUE among others.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "VALUE");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "KEY");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "ChangesAreLocalOnly");

            migrationBuilder.RenameColumn(
                name: "Interval_Unit",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "RevisionAtSyncModified");

            migrationBuilder.RenameColumn(
                name: "Interval_Quantity",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "VersionAtSyncModified");

            migrationBuilder.RenameColumn(
                name: "Interval_ID",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "SyncModifiedBy");

            migrationBuilder.RenameColumn(
                name: "Duration_ID",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "SyncCreatedBy");

            migrationBuilder.RenameColumn(
                name: "DateSyncCreated",
                table: "RadioactiveSourceWorkingLifeExtensions",
                newName: "DateSynced");

            // RadioactiveSourceNuclideRelationships' six renames are undone.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "UserNotes");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "DateSynced");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "Deleted");

            migrationBuilder.RenameColumn(
                name: "DateSyncCreated",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "DateRemoteModified");

            migrationBuilder.RenameColumn(
                name: "DateModified",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "DateDeviceModified");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "RadioactiveSourceNuclideRelationships",
                newName: "Settings");

            // PassiveDosimetryRecords' twenty-five renames are undone. No target name is in use
            // when each rename runs, so their order here differs from Up without conflict.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "PassiveDosimetryRecords",
                newName: "RightLegTldAssignment_Serial");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "PassiveDosimetryRecords",
                newName: "RightArmTldAssignment_Serial");

            migrationBuilder.RenameColumn(
                name: "RightLegTldAssignment_Status",
                table: "PassiveDosimetryRecords",
                newName: "RightLegTldAssignment_Reuse");

            migrationBuilder.RenameColumn(
                name: "RightLegTldAssignment_ID",
                table: "PassiveDosimetryRecords",
                newName: "LeftLegTldAssignment_Serial");

            migrationBuilder.RenameColumn(
                name: "RightLegTldAssignment_Dose",
                table: "PassiveDosimetryRecords",
                newName: "Confirmed_SN_TLDv2_RL_13i");

            migrationBuilder.RenameColumn(
                name: "RightArmTldAssignment_Status",
                table: "PassiveDosimetryRecords",
                newName: "RightArmTldAssignment_Reuse");

            migrationBuilder.RenameColumn(
                name: "RightArmTldAssignment_ID",
                table: "PassiveDosimetryRecords",
                newName: "LeftArmTldAssignment_Serial");

            migrationBuilder.RenameColumn(
                name: "RightArmTldAssignment_Dose",
                table: "PassiveDosimetryRecords",
                newName: "Confirmed_SN_TLDv2_RA_13i");

            migrationBuilder.RenameColumn(
                name: "LeftLegTldAssignment_Status",
                table: "PassiveDosimetryRecords",
                newName: "LeftLegTldAssignment_Reuse");

            migrationBuilder.RenameColumn(
                name: "LeftLegTldAssignment_ID",
                table: "PassiveDosimetryRecords",
                newName: "HeadTldAssignment_Serial");

            migrationBuilder.RenameColumn(
                name: "LeftLegTldAssignment_Dose",
                table: "PassiveDosimetryRecords",
                newName: "Confirmed_SN_TLDv2_LL_13i");

            migrationBuilder.RenameColumn(
                name: "LeftArmTldAssignment_Status",
                table: "PassiveDosimetryRecords",
                newName: "LeftArmTldAssignment_Reuse");

            migrationBuilder.RenameColumn(
                name: "LeftArmTldAssignment_ID",
                table: "PassiveDosimetryRecords",
                newName: "DateSyncSchemaModified");

            migrationBuilder.RenameColumn(
                name: "LeftArmTldAssignment_Dose",
                table: "PassiveDosimetryRecords",
                newName: "Confirmed_SN_TLDv2_LA_13i");

            migrationBuilder.RenameColumn(
                name: "IssuePeriod",
                table: "PassiveDosimetryRecords",
                newName: "ScheduledDeparture");

            migrationBuilder.RenameColumn(
                name: "IssueNumber",
                table: "PassiveDosimetryRecords",
                newName: "Status");

            migrationBuilder.RenameColumn(
                name: "IrrInvestigation",
                table: "PassiveDosimetryRecords",
                newName: "Scanner_Name_value");

            migrationBuilder.RenameColumn(
                name: "HeadTldAssignment_Status",
                table: "PassiveDosimetryRecords",
                newName: "HeadTldAssignment_Reuse");

            migrationBuilder.RenameColumn(
                name: "HeadTldAssignment_ID",
                table: "PassiveDosimetryRecords",
                newName: "DateSyncSchemaCreated");

            migrationBuilder.RenameColumn(
                name: "HeadTldAssignment_Dose",
                table: "PassiveDosimetryRecords",
                newName: "Confirmed_SN_TLDv2_H_13i");

            migrationBuilder.RenameColumn(
                name: "DateReturned",
                table: "PassiveDosimetryRecords",
                newName: "Notes_Unblinding");

            migrationBuilder.RenameColumn(
                name: "DateModified",
                table: "PassiveDosimetryRecords",
                newName: "DateTimeModified");

            migrationBuilder.RenameColumn(
                name: "DateIssued",
                table: "PassiveDosimetryRecords",
                newName: "ScheduledArrival");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "PassiveDosimetryRecords",
                newName: "ConfirmedArrival");

            migrationBuilder.RenameColumn(
                name: "DateCreated",
                table: "PassiveDosimetryRecords",
                newName: "DateTimeCreated");

            // PassbookRecords' ten renames are undone.
            migrationBuilder.RenameColumn(
                name: "Type",
                table: "PassbookRecords",
                newName: "Status");

            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "PassbookRecords",
                newName: "OrgId");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "PassbookRecords",
                newName: "ArchivedById");

            migrationBuilder.RenameColumn(
                name: "SentOutTime",
                table: "PassbookRecords",
                newName: "PassbookNumber");

            migrationBuilder.RenameColumn(
                name: "ReceivedTime",
                table: "PassbookRecords",
                newName: "DateSentOut");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "PassbookRecords",
                newName: "IsArchived");

            migrationBuilder.RenameColumn(
                name: "Hp10DoseOut",
                table: "PassbookRecords",
                newName: "ExposureHours");

            migrationBuilder.RenameColumn(
                name: "Hp10DoseIn",
                table: "PassbookRecords",
                newName: "DoseReceived");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "PassbookRecords",
                newName: "DateReceived");

            migrationBuilder.RenameColumn(
                name: "BookNo",
                table: "PassbookRecords",
                newName: "DateArchived");

            // OccupationalCategories' six renames are undone.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "OccupationalCategories",
                newName: "OrgId");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "OccupationalCategories",
                newName: "ArchivedById");

            migrationBuilder.RenameColumn(
                name: "IsEnabled",
                table: "OccupationalCategories",
                newName: "IsClassified");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "OccupationalCategories",
                newName: "IsArchived");

            migrationBuilder.RenameColumn(
                name: "Description",
                table: "OccupationalCategories",
                newName: "Name");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "OccupationalCategories",
                newName: "DateArchived");

            // NavBarConfigurations' six columns return to their underscore-prefixed names.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "NavBarConfigurations",
                newName: "_modifiedByUserID");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "NavBarConfigurations",
                newName: "_createdByUserID");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "NavBarConfigurations",
                newName: "_alwaysExclude");

            migrationBuilder.RenameColumn(
                name: "DateModified",
                table: "NavBarConfigurations",
                newName: "_dateModified");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "NavBarConfigurations",
                newName: "_compoundKey");

            migrationBuilder.RenameColumn(
                name: "DateCreated",
                table: "NavBarConfigurations",
                newName: "_dateCreated");

            // MenuItems' twelve renames are undone; NavigateToBlobID is re-added further down.
            migrationBuilder.RenameColumn(
                name: "Title",
                table: "MenuItems",
                newName: "_compoundKey");

            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "MenuItems",
                newName: "_modifiedByUserID");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "MenuItems",
                newName: "_createdByUserID");

            migrationBuilder.RenameColumn(
                name: "Order",
                table: "MenuItems",
                newName: "ImgBlobID");

            migrationBuilder.RenameColumn(
                name: "MenuItemType",
                table: "MenuItems",
                newName: "Type");

            migrationBuilder.RenameColumn(
                name: "IsSysAdminOnly",
                table: "MenuItems",
                newName: "_alwaysExclude");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "MenuItems",
                newName: "SortOrder");

            migrationBuilder.RenameColumn(
                name: "Icon",
                table: "MenuItems",
                newName: "Visibility");

            migrationBuilder.RenameColumn(
                name: "Hint",
                table: "MenuItems",
                newName: "Target");

            migrationBuilder.RenameColumn(
                name: "DateModified",
                table: "MenuItems",
                newName: "_dateModified");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "MenuItems",
                newName: "MenuText");

            migrationBuilder.RenameColumn(
                name: "DateCreated",
                table: "MenuItems",
                newName: "_dateCreated");

            // The label printer tables' renames are undone; their dropped columns are re-added
            // further down.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "LabelPrinterTemplates",
                newName: "UserCredentialID");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "LabelPrinterTemplates",
                newName: "PersonID");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "LabelPrinterTemplates",
                newName: "IsSyncSuccessful");

            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "LabelPrinters",
                newName: "UserCredentialID");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "LabelPrinters",
                newName: "PersonID");

            migrationBuilder.RenameColumn(
                name: "LastUpdated",
                table: "LabelPrinters",
                newName: "SyncBatchID");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "LabelPrinters",
                newName: "SupportsColor");

            migrationBuilder.RenameColumn(
                name: "InitializationCommand",
                table: "LabelPrinters",
                newName: "SerialPort");

            migrationBuilder.RenameColumn(
                name: "FirmwareVersion",
                table: "LabelPrinters",
                newName: "Brand");

            // GridLayers' nine renames are undone.
            migrationBuilder.RenameColumn(
                name: "ZIndex",
                table: "GridLayers",
                newName: "Priority");

            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "GridLayers",
                newName: "SyncId");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "GridLayers",
                newName: "StudyData");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "GridLayers",
                newName: "IsRealTime");

            migrationBuilder.RenameColumn(
                name: "HTMLID",
                table: "GridLayers",
                newName: "Name");

            migrationBuilder.RenameColumn(
                name: "DateSyncCreated",
                table: "GridLayers",
                newName: "ProcessingMode");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "GridLayers",
                newName: "Data");

            migrationBuilder.RenameColumn(
                name: "DateCreated",
                table: "GridLayers",
                newName: "CreatedAt");

            migrationBuilder.RenameColumn(
                name: "DataGridConfigurationID",
                table: "GridLayers",
                newName: "ConfigurationId");

            // FitnessCategories' seven renames are undone.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "FitnessCategories",
                newName: "OrgId");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "FitnessCategories",
                newName: "ArchivedById");

            migrationBuilder.RenameColumn(
                name: "IsRcaAccessBlocked",
                table: "FitnessCategories",
                newName: "IsFit");

            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "FitnessCategories",
                newName: "IsArchived");

            migrationBuilder.RenameColumn(
                name: "IsCommentRequired",
                table: "FitnessCategories",
                newName: "InhibitEntry");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "FitnessCategories",
                newName: "Name");

            migrationBuilder.RenameColumn(
                name: "Code",
                table: "FitnessCategories",
                newName: "DateArchived");

            // DosePeriodSummaries' three renames are undone.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "DosePeriodSummaries",
                newName: "SyncVector");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "DosePeriodSummaries",
                newName: "SyncId");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "DosePeriodSummaries",
                newName: "CreatedById");

            // CustomProviderDefinitions' ten renames are undone.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "CustomProviderDefinitions",
                newName: "Tags");

            migrationBuilder.RenameColumn(
                name: "SyncSourceCreatedId",
                table: "CustomProviderDefinitions",
                newName: "EnterpriseId");

            migrationBuilder.RenameColumn(
                name: "PollInterval",
                table: "CustomProviderDefinitions",
                newName: "CreationDate");

            migrationBuilder.RenameColumn(
                name: "Json",
                table: "CustomProviderDefinitions",
                newName: "JsonData");

            migrationBuilder.RenameColumn(
                name: "IsEnabled",
                table: "CustomProviderDefinitions",
                newName: "SortOrder");

            migrationBuilder.RenameColumn(
                name: "DomainId",
                table: "CustomProviderDefinitions",
                newName: "Rowguid");

            migrationBuilder.RenameColumn(
                name: "DateSyncCreated",
                table: "CustomProviderDefinitions",
                newName: "DateLastModified");

            migrationBuilder.RenameColumn(
                name: "DateModified",
                table: "CustomProviderDefinitions",
                newName: "DateClosed");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "CustomProviderDefinitions",
                newName: "AssetApiServiceProviderClass");

            migrationBuilder.RenameColumn(
                name: "CustomProviderType",
                table: "CustomProviderDefinitions",
                newName: "IsSystemDefault");

            // ChangeHistory's six renames are undone after EntityClrTypeFullName and the composite
            // index were dropped above.
            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "ChangeHistory",
                newName: "OccurrenceID");

            migrationBuilder.RenameColumn(
                name: "DateModified",
                table: "ChangeHistory",
                newName: "Source");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "ChangeHistory",
                newName: "PropertyName");

            migrationBuilder.RenameColumn(
                name: "DateCreated",
                table: "ChangeHistory",
                newName: "RecordedOn");

            migrationBuilder.RenameColumn(
                name: "Changes",
                table: "ChangeHistory",
                newName: "ExecutedBy");

            migrationBuilder.RenameColumn(
                name: "ChangeType",
                table: "ChangeHistory",
                newName: "EntityDeleted");

            // AssetTypeCategoryQualificationTypeRelationships' four renames are undone.
            migrationBuilder.RenameColumn(
                name: "IsDeleted",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                newName: "IsRequired");

            migrationBuilder.RenameColumn(
                name: "DateSyncCreated",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                newName: "SyncOrigin");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                newName: "Field1");

            migrationBuilder.RenameColumn(
                name: "DateCreated",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                newName: "SyncModifiedBy");

            // AssetTelemetrySessionRelationships' three renames are undone.
            migrationBuilder.RenameColumn(
                name: "SyncSourceModifiedId",
                table: "AssetTelemetrySessionRelationships",
                newName: "SyncID");

            migrationBuilder.RenameColumn(
                name: "DateSyncCreated",
                table: "AssetTelemetrySessionRelationships",
                newName: "LogDateTime");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "AssetTelemetrySessionRelationships",
                newName: "SyncGuid");

            // Gender becomes NOT NULL again through a table rebuild, with 0 as the restored column
            // default.
            migrationBuilder.AlterColumn<int>(
                name: "Gender",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "INTEGER",
                oldNullable: true);

            // From here Down re-adds the columns Up dropped. They come back without their old
            // data: nullable ones hold NULL, and NOT NULL ones hold their default, which SQLite
            // requires to add a NOT NULL column to a table with rows.
            migrationBuilder.AddColumn<string>(
                name: "Notes",
                table: "UserMedicals",
                type: "TEXT",
                nullable: true);

            // AttemptCount returns as 0 for every queued row.
            migrationBuilder.AddColumn<int>(
                name: "AttemptCount",
                table: "SyncQueue",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // SyncClientId goes back to a NOT NULL INTEGER with default 0 through a rebuild. Its
            // foreign key to SyncClients was dropped at the start of Down, before this change.
            migrationBuilder.AlterColumn<int>(
                name: "SyncClientId",
                table: "SyncOccurrences",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldNullable: true);

            // The old default of 0 is restored on both delete counters, reversing the removal in
            // Up.
            migrationBuilder.AlterColumn<int>(
                name: "ResponseDeleteCount",
                table: "SyncOccurrences",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "INTEGER");

            migrationBuilder.AlterColumn<int>(
                name: "RequestDeleteCount",
                table: "SyncOccurrences",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "INTEGER");

            migrationBuilder.AddColumn<byte[]>(
                name: "JsonSchemaHash",
                table: "SyncOccurrences",
                type: "BLOB",
                nullable: true);

            // EntityData returns as NOT NULL on all three sync tables, so the declared default
            // fills the existing rows.
            migrationBuilder.AddColumn<byte[]>(
                name: "EntityData",
                table: "SyncHostFullSyncEntries",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            migrationBuilder.AddColumn<string>(
                name: "SyncedPayloadProperties",
                table: "SyncHostFullSyncEntries",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "EntityData",
                table: "SyncHostChangeHistory",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            migrationBuilder.AddColumn<string>(
                name: "SyncedPayloadProperties",
                table: "SyncHostChangeHistory",
                type: "TEXT",
                nullable: true);

            // The SQLite provider stores Guid values as TEXT, so OutboundClientId is declared as
            // TEXT.
            migrationBuilder.AddColumn<Guid>(
                name: "OutboundClientId",
                table: "SyncEntryFailures",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "OriginatorClientOperationData",
                table: "SyncConflicts",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "EntityData",
                table: "SyncClientOutboundQueue",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            migrationBuilder.AddColumn<string>(
                name: "SyncedPayloadProperties",
                table: "SyncClientOutboundQueue",
                type: "TEXT",
                nullable: true);

            // LastSynced returns as NOT NULL, and every row gets the minimum DateTimeOffset text.
            migrationBuilder.AddColumn<string>(
                name: "LastSynced",
                table: "SensorResultCheckCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "Type",
                table: "SensorResultCheckCriteria",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            // CreatedBy and ModifiedBy return as NOT NULL blobs on both RoutineTest tables. Every
            // row holds the default; the values dropped in Up are not recovered.
            migrationBuilder.AddColumn<byte[]>(
                name: "CreatedBy",
                table: "RoutineTestFieldValues",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            migrationBuilder.AddColumn<byte[]>(
                name: "ModifiedBy",
                table: "RoutineTestFieldValues",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            migrationBuilder.AddColumn<byte[]>(
                name: "CreatedBy",
                table: "RoutineTestFieldDefinitions",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            migrationBuilder.AddColumn<byte[]>(
                name: "ModifiedBy",
                table: "RoutineTestFieldDefinitions",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            // PowerOnTime returns as NOT NULL TEXT, with the declared default filling existing
            // rows.
            migrationBuilder.AddColumn<string>(
                name: "PowerOnTime",
                table: "ReturnChecks",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "Notes",
                table: "RadioactiveSourceWorkingLifeExtensions",
                type: "TEXT",
                nullable: true);

            // RevisionAtSyncCreated (INTEGER) and VersionAtSyncCreated (REAL) come back nullable,
            // so existing rows hold NULL.
            migrationBuilder.AddColumn<int>(
                name: "RevisionAtSyncCreated",
                table: "RadioactiveSourceWorkingLifeExtensions",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "VersionAtSyncCreated",
                table: "RadioactiveSourceWorkingLifeExtensions",
                type: "REAL",
                nullable: true);

            // IsUnblinded returns with false for every record.
            migrationBuilder.AddColumn<bool>(
                name: "IsUnblinded",
                table: "PassiveDosimetryRecords",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // EventTriggerId is made NOT NULL again through a table rebuild, with a declared
            // default.
            migrationBuilder.AlterColumn<byte[]>(
                name: "EventTriggerId",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0],
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldNullable: true);

            // NavigateToBlobID returns as a NOT NULL boolean defaulting to false.
            migrationBuilder.AddColumn<bool>(
                name: "NavigateToBlobID",
                table: "MenuItems",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<string>(
                name: "SyncBatchID",
                table: "LabelPrinterTemplates",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "BaudRate",
                table: "LabelPrinters",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "IsSyncSuccessful",
                table: "LabelPrinters",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // IsOpen and DateClosed on Events are made NOT NULL again with declared defaults; the
            // Events columns and foreign keys Up added were already removed above.
            migrationBuilder.AlterColumn<bool>(
                name: "IsOpen",
                table: "Events",
                type: "INTEGER",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "INTEGER",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "DateClosed",
                table: "Events",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DevMetadata",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                type: "TEXT",
                nullable: true);

            // CreatedBy and ModifiedBy on AssetTypeCategoryQualificationTypeRelationships return
            // as NOT NULL TEXT, holding the minimum DateTimeOffset default on every row.
            migrationBuilder.AddColumn<string>(
                name: "CreatedBy",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "ModifiedBy",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");
        }
    }
}
