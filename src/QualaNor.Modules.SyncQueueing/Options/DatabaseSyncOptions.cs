/*
 * Maps entity CLR types to a sync direction and looks up the setting for an EF Core entity type.
 * TableSyncOptions stores each entry as a type full name plus a SyncDirection, built through its
 * generic Create factory. DatabaseSyncOptions holds a collection of those entries, and Default
 * supplies the built-in table. ForEntityType resolves an entity type to the root of its
 * inheritance hierarchy and returns the first entry whose stored name equals that root's full
 * name, or null when none does.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.DataGrid;
using QualaNor.Core.DbModels.DoseSummaries;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria.Abstractions;
using QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Core.DbModels.Video;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Modules;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using Endpoint = QualaNor.Core.DbModels.Abstract.Endpoint;

namespace QualaNor.Modules.SyncQueueing.Options;

/// <summary>
/// Holds the per-table sync settings; lookups scan the Options collection in order, so the earlier
/// entry wins when a type name appears more than once.
/// </summary>
public class DatabaseSyncOptions {
    /// <summary>
    /// Entries are matched by EntityClrTypeFullName only. A null collection makes ForEntityType
    /// throw ArgumentNullException from FirstOrDefault, and an empty one makes it return null for
    /// every type.
    /// </summary>
    public IReadOnlyCollection<TableSyncOptions> Options { get; set; }

    /// <summary>
    /// Returns the setting for the given EF entity type, or null when no entry names its hierarchy
    /// root, so callers must handle null for any entity type the list leaves out.
    /// </summary>
    public TableSyncOptions ForEntityType(IEntityType entityType) {
        // Derived types in an inheritance hierarchy share their root's entry: for a type whose
        // hierarchy root is some base entity B, the lookup uses B's full name, not the derived
        // type's. An entry created for a non-root type is therefore never returned by this method.
        var rootType = entityType.GetRootType();
        // Plain string equality on the namespace-qualified type name, so an entry matches only
        // when namespace and type name are identical.
        var result = this.Options.FirstOrDefault(o => o.EntityClrTypeFullName == rootType.ClrType.FullName);
        
        return result;
    }

    /// <summary>
    /// Built-in table of sync settings, created once when the type is initialized and shared by
    /// every reader of Default. Each entry stores the full name of its generic argument, so the
    /// Endpoint entry refers to QualaNor.Core.DbModels.Abstract.Endpoint through the using alias
    /// above. Most types are marked TwoWay; DosePeriodSummary and ActivityDoseSummary are
    /// OneWayToClient, and types such as SyncClient, SyncQueueItem, ChangeHistoryEntry and Module
    /// are None. An entity type whose hierarchy root has no line here gets null from ForEntityType.
    /// </summary>
    public static DatabaseSyncOptions Default { get; } = new() {
        Options = new List<TableSyncOptions> {
            TableSyncOptions.Create<Asset>(SyncDirection.TwoWay),
            TableSyncOptions.Create<DbFileEntity>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Event>(SyncDirection.TwoWay),
            TableSyncOptions.Create<EventTrigger>(SyncDirection.TwoWay),
            TableSyncOptions.Create<IssueReturnPrompt>(SyncDirection.TwoWay),
            TableSyncOptions.Create<MoveOperationRule>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Notification>(SyncDirection.TwoWay),
            TableSyncOptions.Create<NotificationTarget>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SamplePointRequest>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ViewSetting>(SyncDirection.TwoWay),
            TableSyncOptions.Create<AccessToken>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Activity>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ActivityIssueReturnPromptRelationship>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ActivityQualificationType>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Address>(SyncDirection.TwoWay),
            TableSyncOptions.Create<AssetState>(SyncDirection.TwoWay),
            TableSyncOptions.Create<AssetStateRelationship>(SyncDirection.TwoWay),
            TableSyncOptions.Create<AssetTelemetrySessionRelationship>(SyncDirection.TwoWay),
            TableSyncOptions.Create<AssetTypeRoutineTestDefinitionRelationship>(SyncDirection.TwoWay),
            TableSyncOptions.Create<BatchMoveChecklist>(SyncDirection.TwoWay),
            TableSyncOptions.Create<BatchMoveRecord>(SyncDirection.TwoWay),
            TableSyncOptions.Create<CapabilityRole>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ColorBand>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ColorBandConfiguration>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ColorBandSensorTypeConfig>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Company>(SyncDirection.TwoWay),
            TableSyncOptions.Create<CustomProviderDefinition>(SyncDirection.None),
            TableSyncOptions.Create<CustomResource>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Customer>(SyncDirection.TwoWay),
            TableSyncOptions.Create<DbEntityComment>(SyncDirection.TwoWay),
            TableSyncOptions.Create<DbEntityCommentDbFileEntityRelationship>(SyncDirection.TwoWay),
            TableSyncOptions.Create<DbEntityTag>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Department>(SyncDirection.TwoWay),
            TableSyncOptions.Create<DisplaySettings>(SyncDirection.TwoWay),
            TableSyncOptions.Create<DoseLimit>(SyncDirection.TwoWay),
            TableSyncOptions.Create<EventTriggerCriterion>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ReturnCheck>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SensorResultCheckCriterion>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Facility>(SyncDirection.TwoWay),
            TableSyncOptions.Create<InstrumentMoveRecord>(SyncDirection.TwoWay),
            TableSyncOptions.Create<IssueReturnRecord>(SyncDirection.TwoWay),
            TableSyncOptions.Create<MapLayer>(SyncDirection.TwoWay),
            TableSyncOptions.Create<AssetMoveCriterion>(SyncDirection.TwoWay),
            TableSyncOptions.Create<BatchMoveCriterion>(SyncDirection.TwoWay),
            TableSyncOptions.Create<MovePrompt>(SyncDirection.TwoWay),
            TableSyncOptions.Create<MovePromptValue>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Nuclide>(SyncDirection.TwoWay),
            TableSyncOptions.Create<QualificationType>(SyncDirection.TwoWay),
            TableSyncOptions.Create<RadioactiveSourceNuclideRelationship>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ReferencePoint>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ReportDefinition>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ReportSubscription>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Role>(SyncDirection.TwoWay),
            TableSyncOptions.Create<RoutineTestDefinition>(SyncDirection.TwoWay),
            TableSyncOptions.Create<RoutineTestResult>(SyncDirection.TwoWay),
            TableSyncOptions.Create<RoutineTestFieldDefinition>(SyncDirection.TwoWay),
            TableSyncOptions.Create<RoutineTestFieldValue>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SamplePoint>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SamplePointMeasurement>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ScopedModule>(SyncDirection.None),
            TableSyncOptions.Create<ScopedSensorSettings>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SensorReader>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SystemAlert>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SystemAlertLevel>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Tag>(SyncDirection.TwoWay),
            TableSyncOptions.Create<TelemetrySession>(SyncDirection.TwoWay),
            TableSyncOptions.Create<User>(SyncDirection.TwoWay),
            TableSyncOptions.Create<UserQualification>(SyncDirection.TwoWay),
            TableSyncOptions.Create<Zone>(SyncDirection.TwoWay),
            TableSyncOptions.Create<AssetType>(SyncDirection.TwoWay),
            TableSyncOptions.Create<AssetTypeCategory>(SyncDirection.TwoWay),
            TableSyncOptions.Create<CustomFieldDefinition>(SyncDirection.TwoWay),
            TableSyncOptions.Create<CustomFieldValue>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SensorResult>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SensorSettings>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SyncConflict>(SyncDirection.TwoWay),
            TableSyncOptions.Create<RadioactiveSourceWorkingLifeExtension>(SyncDirection.TwoWay),
            TableSyncOptions.Create<PassiveDosimetryRecord>(SyncDirection.TwoWay),
            TableSyncOptions.Create<NavBarConfiguration>(SyncDirection.TwoWay),
            TableSyncOptions.Create<MenuItem>(SyncDirection.TwoWay),
            TableSyncOptions.Create<UserMedical>(SyncDirection.TwoWay),
            TableSyncOptions.Create<UserMedicalFitnessCategoryRelationship>(SyncDirection.TwoWay),
            TableSyncOptions.Create<FitnessCategory>(SyncDirection.TwoWay),
            TableSyncOptions.Create<OccupationalCategory>(SyncDirection.TwoWay),
            TableSyncOptions.Create<PassbookRecord>(SyncDirection.TwoWay),
            TableSyncOptions.Create<AssetTypeCategoryQualificationTypeRelationship>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SimulationSet>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ScenarioMeasurementGroup>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ScenarioMeasurementGroupSensorReference>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ScenarioMeasurementGroupMeasurand>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ScenarioPoint>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ScenarioPointPosition>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ScenarioPointPositionMeasurmentGroupValue>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ScenarioSimulationSetMeasurementGroup>(SyncDirection.TwoWay),
            TableSyncOptions.Create<ScenarioTimelinePoint>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SimulationMeasurementConfig>(SyncDirection.TwoWay),
            TableSyncOptions.Create<SimulationSensorConfiguration>(SyncDirection.TwoWay),
            TableSyncOptions.Create<DosePeriodSummary>(SyncDirection.OneWayToClient),
            TableSyncOptions.Create<ActivityDoseSummary>(SyncDirection.OneWayToClient),
            TableSyncOptions.Create<SensorResultAmendment>(SyncDirection.None),
            TableSyncOptions.Create<Endpoint>(SyncDirection.None),
            TableSyncOptions.Create<ChangeHistoryEntry>(SyncDirection.None),
            TableSyncOptions.Create<HostChangeEntry>(SyncDirection.None),
            TableSyncOptions.Create<LabelPrinter>(SyncDirection.None),
            TableSyncOptions.Create<LabelPrinterTemplate>(SyncDirection.None),
            TableSyncOptions.Create<OutboundClientChangeEntry>(SyncDirection.None),
            TableSyncOptions.Create<HostFullSyncChangeEntry>(SyncDirection.None),
            TableSyncOptions.Create<SyncClient>(SyncDirection.None),
            TableSyncOptions.Create<SyncFailure>(SyncDirection.None),
            TableSyncOptions.Create<SyncOccurrence>(SyncDirection.None),
            TableSyncOptions.Create<SyncQueueItem>(SyncDirection.None),
            TableSyncOptions.Create<SyncEntryFailure>(SyncDirection.None),
            TableSyncOptions.Create<LiveFeed>(SyncDirection.None),
            TableSyncOptions.Create<MediaServer>(SyncDirection.None),
            TableSyncOptions.Create<LiveFeedStatus>(SyncDirection.None),
            TableSyncOptions.Create<Capability>(SyncDirection.None),
            TableSyncOptions.Create<SensorStateDbEntity>(SyncDirection.None),
            TableSyncOptions.Create<RadResponderResponse>(SyncDirection.None),
            TableSyncOptions.Create<RadResponderResult>(SyncDirection.None),
            TableSyncOptions.Create<DataGridConfiguration>(SyncDirection.None),
            TableSyncOptions.Create<GridLayer>(SyncDirection.None),
            TableSyncOptions.Create<WidgetConfiguration>(SyncDirection.None),
            TableSyncOptions.Create<Module>(SyncDirection.None),
            TableSyncOptions.Create<SimulationRun>(SyncDirection.None)
        }
    };
}

/// <summary>
/// One table's sync setting: the full CLR type name used as the lookup key and the direction
/// recorded for that table.
/// </summary>
public class TableSyncOptions {
    /// <summary>
    /// Private so that instances are made through Create, which fills both properties from a type
    /// argument; the setters stay public, so values can still be changed after creation.
    /// </summary>
    private TableSyncOptions() { }

    /// <summary>
    /// Holds Type.FullName of the entity class; ForEntityType compares it against the FullName of
    /// the EF root type's CLR type.
    /// </summary>
    public string EntityClrTypeFullName {
        get;
        set;
    }

    /// <summary>
    /// The direction recorded for this table; this class only stores it and does not act on it.
    /// </summary>
    public SyncDirection Direction {
        get;
        set;
    }

    /// <summary>
    /// Creates an entry keyed by TEntity's full name; nothing checks that TEntity is an EF entity
    /// type or the root of a hierarchy.
    /// </summary>
    public static TableSyncOptions Create<TEntity>(SyncDirection direction) {
        var result = new TableSyncOptions {
            EntityClrTypeFullName = typeof(TEntity).FullName,
            Direction = direction
        };

        return result;
    }
    
    /// <summary>
    /// Produces the key followed by the enum name in parentheses; for example,
    /// Create&lt;Asset&gt;(SyncDirection.TwoWay) yields Asset's full name followed by " (TwoWay)".
    /// </summary>
    public override string ToString() => $"{this.EntityClrTypeFullName} ({this.Direction})";
}
