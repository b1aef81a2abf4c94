/*
 * Creates the processors that sync each entity set. CreateNew rebuilds a single processor from a
 * type name by reflection, and accepts only a class with exactly one public constructor that takes
 * either nothing or a CoreDbContext. BuildProcessors constructs the fixed list against one shared
 * context, checks the list for missing dependencies, and returns the processors ordered by
 * dependency, both steps keyed by each processor's EntityType.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Extensions;
using QualaNor.Core.Sync.Processors;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Abstractions;

/// <summary>
/// Class DbSetSyncProcessorFactory.
/// </summary>
public static class DbSetSyncProcessorFactory
{
    /// <summary>
    /// Creates the specified database context.
    /// </summary>
    /// <param name="dbContext">The database context.</param>
    /// <param name="syncProcessorFullName">Full name of the synchronize processor.</param>
    /// <returns>DbSetSyncProcessor.</returns>
    /// <exception cref="System.NotSupportedException">
    /// </exception>
    public static DbSetSyncProcessor CreateNew(CoreDbContext dbContext, string syncProcessorFullName)
    {
        // Type.GetType with a namespace-qualified name without an assembly name only finds types
        // in the calling assembly or the core library. If the name can't be resolved it returns
        // null, and the next line then throws a NullReferenceException.
        var processorType = Type.GetType(syncProcessorFullName)!;
        // GetConstructors returns only public instance constructors, so private, protected and
        // static constructors don't count toward the limit below.
        var processorConstructors = processorType.GetConstructors();
        // With exactly one public constructor there is no overload to choose between. Zero or two
        // or more public constructors both end in the exception below.
        if (processorConstructors.Length != 1)
        {
            throw new NotSupportedException(
                $"{syncProcessorFullName} must have exactly one constructor in order for the {nameof(DbSetSyncProcessorFactory)} to be able to create it."
            );
        }

        var processorConstructor = processorConstructors[0];
        // Only the parameter list decides which of the two accepted constructor shapes applies.
        var constructorParams = processorConstructor.GetParameters();
        object? instance;
        // Two shapes are accepted. One is no parameters. The other is exactly one parameter whose
        // declared type is CoreDbContext itself. Because the check uses type equality, a parameter
        // typed as a base or derived class of CoreDbContext falls through to the exception.
        if (constructorParams.Length == 0)
        {
            // This uses the public parameterless constructor found above. The dbContext argument
            // is ignored for such processors.
            instance = Activator.CreateInstance(processorType);
        }
        else if (constructorParams.Length == 1 && constructorParams[0].ParameterType == typeof(CoreDbContext))
        {
            // The context is passed as the only constructor argument, matching the single
            // CoreDbContext parameter checked above.
            instance = Activator.CreateInstance(processorType, dbContext);
        }
        else
        {
            // This is reached when the single public constructor has more parameters, or one
            // parameter of another type.
            throw new NotSupportedException(
                $"{nameof(DbSetSyncProcessorFactory)} in unable to create and instance of {syncProcessorFullName} because it doesn't have a constructor with the expected parameters."
            );
        }

        // If the named type isn't a DbSetSyncProcessor, this cast throws an InvalidCastException.
        return (DbSetSyncProcessor)instance!;
    }

    /// <summary>
    /// Each call creates fresh processor instances bound to the given context. Instances are not
    /// shared between contexts or between calls.
    /// </summary>
    public static IOrderedEnumerable<DbSetSyncProcessor> BuildProcessors(CoreDbContext dbContext)
    {
        // A processor appears in the result only if it is listed here. Every entry gets the shared
        // dbContext except AdminUserSyncProcessor, which is the only one built with no arguments.
        var tmp = new DbSetSyncProcessor[]
        {
            new AssetSyncProcessor(dbContext),
            new CustomerSyncProcessor(dbContext),
            new CompanySyncProcessor(dbContext),
            new DepartmentSyncProcessor(dbContext),
            new FacilitySyncProcessor(dbContext),
            new ZoneSyncProcessor(dbContext),
            new EventTriggerCriterionSyncProcessor(dbContext),
            new EventTriggerSyncProcessor(dbContext),
            new EventSyncProcessor(dbContext),
            new ScopedSensorSettingsSyncProcessor(dbContext),
            new SensorSettingsSyncProcessor(dbContext),
            new AssetTypeCategorySyncProcessor(dbContext),
            new AssetTypeSyncProcessor(dbContext),
            new AddressSyncProcessor(dbContext),
            new CustomProviderDefinitionSyncProcessor(dbContext),
            new DoseLimitSyncProcessor(dbContext),
            new QualificationTypeSyncProcessor(dbContext),
            new UserQualificationSyncProcessor(dbContext),
            new AdminUserSyncProcessor(),
            new UserSyncProcessor(dbContext),
            new TagSyncProcessor(dbContext),
            new AssetStateSyncProcessor(dbContext),
            new AssetStateRelationshipSyncProcessor(dbContext),
            new DbEntityTagSyncProcessor(dbContext),
            new ActivitySyncProcessor(dbContext),
            new DbEntityCommentSyncProcessor(dbContext),
            new RoutineTestResultSyncProcessor(dbContext),
            new RoutineTestDefinitionSyncProcessor(dbContext),
            new DbFileEntitySyncProcessor(dbContext),
            new ActivityQualificationTypeSyncProcessor(dbContext),
            new ActivityIssueReturnPromptRelationshipSyncProcessor(dbContext),
            new DbEntityCommentDbFileEntityRelationshipSyncProcessor(dbContext),
            new IssueReturnPromptSyncProcessor(dbContext),
            new BatchMoveRecordSyncProcessor(dbContext),
            new BatchMoveChecklistSyncProcessor(dbContext),
            new DisplaySettingsSyncProcessor(dbContext),
            new AccessTokenSyncProcessor(dbContext),
            new CustomResourceSyncProcessor(dbContext),
            new SensorReaderSyncProcessor(dbContext),
            new IssueReturnRecordSyncProcessor(dbContext),
            new SensorResultSyncProcessor(dbContext),
            new MoveOperationRuleSyncProcessor(dbContext),
            new MovePromptValueSyncProcessor(dbContext),
            new MovePromptSyncProcessor(dbContext),
            new InstrumentMoveRecordSyncProcessor(dbContext),
            new BatchMoveCriterionSyncProcessor(dbContext),
            new AssetMoveCriterionSyncProcessor(dbContext),
            new EndpointSyncProcessor(dbContext),
            new NotificationTargetSyncProcessor(dbContext),
            new SensorResultAmendmentSyncProcessor(dbContext),
            new ViewSettingSyncProcessor(dbContext),
            new ScopedModuleSyncProcessor(dbContext),
            new RoleSyncProcessor(dbContext),
            new CapabilityRoleSyncProcessor(dbContext),
            new RadResponderResultSyncProcessor(dbContext),
            new RadResponderResponseSyncProcessor(dbContext),
            new NotificationSyncProcessor(dbContext),
            new ReturnCheckSyncProcessor(dbContext),
            new SensorResultCheckCriterionSyncProcessor(dbContext),
            new ReportDefinitionSyncProcessor(dbContext),
            new ReportSubscriptionSyncProcessor(dbContext),
            new NuclideSyncProcessor(dbContext),
            new AssetTypeRoutineTestDefinitionRelationshipSyncProcessor(dbContext),
            new AssetTypeCategoryQualificationTypeRelationshipSyncProcessor(dbContext),
            new AssetTelemetrySessionRelationshipSyncProcessor(dbContext),
            new TelemetrySessionSyncProcessor(dbContext),
            new CustomFieldDefinitionSyncProcessor(dbContext),
            new CustomFieldValueSyncProcessor(dbContext),
            new RadioactiveSourceNuclideRelationshipSyncProcessor(dbContext),
            new RoutineTestFieldDefinitionSyncProcessor(dbContext),
            new RoutineTestFieldValueSyncProcessor(dbContext),
            new MapLayerSyncProcessor(dbContext),
            new ReferencePointSyncProcessor(dbContext),
            new SamplePointSyncProcessor(dbContext),
            new SamplePointRequestSyncProcessor(dbContext),
            new SamplePointMeasurementSyncProcessor(dbContext),
            new SystemAlertLevelSyncProcessor(dbContext),
            new SystemAlertSyncProcessor(dbContext),
            new ColorBandSyncProcessor(dbContext),
            new ColorBandSensorTypeConfigSyncProcessor(dbContext),
            new ColorBandConfigurationSyncProcessor(dbContext),
            new SimulationSetSyncProcessor(dbContext),
            new SimulationMeasurementConfigSyncProcessor(dbContext),
            new FitnessCategorySyncProcessor(dbContext),
            new OccupationalCategorySyncProcessor(dbContext),
            new UserMedicalSyncProcessor(dbContext),
            new PassbookRecordSyncProcessor(dbContext),
            new UserMedicalFitnessCategoryRelationshipSyncProcessor(dbContext),
            new SimulationSensorConfigurationSyncProcessor(dbContext),
            new ScenarioTimelinePointSyncProcessor(dbContext),
            new ScenarioSimulationSetMeasurementGroupSyncProcessor(dbContext),
            new ScenarioMeasurementGroupSensorReferenceSyncProcessor(dbContext),
            new ScenarioPointPositionMeasurmentGroupValueSyncProcessor(dbContext),
            new ScenarioPointPositionSyncProcessor(dbContext),
            new ScenarioMeasurementGroupMeasurandSyncProcessor(dbContext),
            new ScenarioPointSyncProcessor(dbContext),
            new ScenarioMeasurementGroupSyncProcessor(dbContext),
            new RadioactiveSourceWorkingLifeExtensionSyncProcessor(dbContext),
            new DosePeriodSummarySyncProcessor(dbContext),
            new ActivityDoseSummarySyncProcessor(dbContext),
            new PassiveDosimetryRecordSyncProcessor(dbContext),
            new MenuItemSyncProcessor(dbContext),
            new NavBarConfigurationSyncProcessor(dbContext),
            new CapabilitySyncProcessor(dbContext),
            new ModuleSyncProcessor(dbContext),
            new SyncClientSyncProcessor(dbContext),
            new SyncFailureSyncProcessor(dbContext),
            new SyncOccurenceSyncProcessor(dbContext),
            new SyncQueueItemSyncProcessor(dbContext),
            new ChangeHistoryEntrySyncProcessor(dbContext),
            new HostChangeEntrySyncProcessor(dbContext),
            new HostFullSyncChangeEntrySyncProcessor(dbContext),
            new OutboundClientChangeEntrySyncProcessor(dbContext),
            new SyncConflictSyncProcessor(dbContext),
            new SyncEntryFailureSyncProcessor(dbContext),
            new LabelPrinterSyncProcessor(dbContext),
            new LabelPrinterTemplateSyncProcessor(dbContext),
            new SensorStateDbEntitySyncProcessor(dbContext),
            new DataGridConfigurationSyncProcessor(dbContext),
            new SimulationRunSyncProcessor(dbContext),
            new MediaServerSyncProcessor(dbContext),
            new LiveFeedSyncProcessor(dbContext),
            new LiveFeedStatusSyncProcessor(dbContext),
            new GridLayerSyncProcessor(dbContext),
        };

        // This check runs on the unsorted array before ordering, so a processor whose entity type
        // needs one that no listed processor handles is reported here rather than during sorting.
        tmp.ThrowIfMissingDependency(m => m.EntityType);
        // The same EntityType key is used for the ordering as for the dependency check, so both
        // steps see the same set of entity types.
        var processors = tmp.OrderByDependency(m => m.EntityType);

        // SyncManager turns this sequence into an array, which fixes the order and the instances
        // for its lifetime.
        return processors;
    }
}
