/*
 * These classes connect individual database tables to the sync machinery. Each subclass of
 * DbSetSyncProcessor names the query it reads from the CoreDbContext handed to the base
 * constructor and reached through the inherited db member. It also builds an
 * EntityEqualityComparer whose projection lists the fields a record is keyed on. Most tables are
 * keyed on ID, reference tables on a natural value such as Symbol, Code or Name, and link tables
 * on their pair of foreign keys. Three classes derive from DoNothingSyncProcessor and supply only
 * the query, with no comparer.
 */
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System;
using System.Linq;

namespace QualaNor.Core.Sync.Processors;

public class NotificationSyncProcessor : DbSetSyncProcessor<Notification>
{
    /// <summary>
    /// Keyed on ID alone, so a notification created separately on two sides with different IDs is
    /// not paired with its counterpart even if every other field is identical.
    /// </summary>
    protected override ISyncEqualityComparer<Notification> EntityComparer { get; } = new EntityEqualityComparer<Notification>(m => new
    {
        m.ID
    });

    /// <summary>
    /// The context is passed straight to the base, and the DbSet getter below reads it through the
    /// inherited db member.
    /// </summary>
    public NotificationSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    /// <summary>
    /// Expression-bodied, so the query is taken from db each time it is read rather than captured
    /// once at construction.
    /// </summary>
    protected override IQueryable<Notification> DbSet => db.Notifications;

}

public class NotificationTargetSyncProcessor : DbSetSyncProcessor<NotificationTarget>
{
    /// <summary>
    /// The runtime type is part of the key, so an email target and an SMS target on the same
    /// trigger are never paired. Each `as` cast yields null for the other subclasses, so only the
    /// field of the actual subclass varies. For example, an EmailTarget on trigger 5 projects to
    /// {EmailTarget, 5, its address, null, null, null}.
    /// </summary>
    protected override ISyncEqualityComparer<NotificationTarget> EntityComparer { get; } = new EntityEqualityComparer<NotificationTarget>(m => new
    {
        Type = m.GetType(),
        m.EventTriggerId,
        (m as DbModels.NotificationTargets.EmailTarget)?.EmailAddress,
        (m as DbModels.NotificationTargets.GroupTarget)?.UserGroupID,
        (m as DbModels.NotificationTargets.PersonTarget)?.UserId,
        (m as DbModels.NotificationTargets.SmsTarget)?.SmsNumber
    });

    public NotificationTargetSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<NotificationTarget> DbSet => db.NotificationTargets;

}

public class NuclideSyncProcessor : DbSetSyncProcessor<DbModels.Nuclide>
{
    /// <summary>
    /// Keyed on Symbol rather than ID, so rows pair up across sides even when their IDs differ. Two
    /// rows with the same symbol cannot be told apart by this key.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.Nuclide> EntityComparer { get; } = new EntityEqualityComparer<DbModels.Nuclide>(m => new
    {
        m.Symbol
    });

    public NuclideSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.Nuclide> DbSet => db.Nuclides;

}

public class OccupationalCategorySyncProcessor : DbSetSyncProcessor<DbModels.OccupationalCategory>
{
    /// <summary>
    /// Keyed on Code, so rows with equal codes are treated as the same category whatever their IDs.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.OccupationalCategory> EntityComparer { get; } = new EntityEqualityComparer<DbModels.OccupationalCategory>(m => new
    {
        m.Code
    });

    public OccupationalCategorySyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.OccupationalCategory> DbSet => db.OccupationalCategories;

}

/// <summary>
/// Supplies no comparer, only the query. The query reads SyncClientOutboundQueue, whose name
/// differs from the entity type.
/// </summary>
public class OutboundClientChangeEntrySyncProcessor : DoNothingSyncProcessor<DbModels.OutboundClientChangeEntry>
{
    public OutboundClientChangeEntrySyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.OutboundClientChangeEntry> DbSet => db.SyncClientOutboundQueue;

}

public class PassbookRecordSyncProcessor : DbSetSyncProcessor<DbModels.PassbookRecord>
{
    /// <summary>
    /// Keyed on ID alone.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.PassbookRecord> EntityComparer { get; } = new EntityEqualityComparer<DbModels.PassbookRecord>(m => new
    {
        m.ID
    });

    public PassbookRecordSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.PassbookRecord> DbSet => db.PassbookRecords;

}

public class PassiveDosimetryRecordSyncProcessor : DbSetSyncProcessor<DbModels.PassiveDosimetryRecord>
{
    /// <summary>
    /// Composite key with no ID. Two records for the same user and issue period but different issue
    /// numbers stay distinct, while records agreeing on all three fields are paired even if their
    /// IDs differ.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.PassiveDosimetryRecord> EntityComparer { get; } = new EntityEqualityComparer<DbModels.PassiveDosimetryRecord>(m => new
    {
        m.UserId,
        m.IssuePeriod,
        m.IssueNumber
    });

    public PassiveDosimetryRecordSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.PassiveDosimetryRecord> DbSet => db.PassiveDosimetryRecords;

}

public class QualificationTypeSyncProcessor : DbSetSyncProcessor<DbModels.QualificationType>
{
    /// <summary>
    /// Keyed on Name, so renaming a qualification type on one side means the old and new names no
    /// longer pair up.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.QualificationType> EntityComparer { get; } = new EntityEqualityComparer<DbModels.QualificationType>(m => new
    {
        m.Name
    });

    public QualificationTypeSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.QualificationType> DbSet => db.QualificationTypes;

}

public class RadioactiveSourceNuclideRelationshipSyncProcessor : DbSetSyncProcessor<DbModels.RadioactiveSourceNuclideRelationship>
{
    /// <summary>
    /// The link row is identified by the pair of foreign keys it joins, so a source/nuclide pair is
    /// matched regardless of the row's own identity. The trailing comma has no effect.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.RadioactiveSourceNuclideRelationship> EntityComparer { get; } = new EntityEqualityComparer<DbModels.RadioactiveSourceNuclideRelationship>(
        m => new
        {
            m.RadioactiveSourceId,
            m.NuclideId,
        });

    public RadioactiveSourceNuclideRelationshipSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.RadioactiveSourceNuclideRelationship> DbSet => db.RadioactiveSourceNuclideRelationships;

}

public class RadioactiveSourceWorkingLifeExtensionSyncProcessor : DbSetSyncProcessor<DbModels.RadioactiveSourceWorkingLifeExtension>
{
    /// <summary>
    /// Keyed on ID alone.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.RadioactiveSourceWorkingLifeExtension> EntityComparer { get; } = new EntityEqualityComparer<DbModels.RadioactiveSourceWorkingLifeExtension>(m => new
    {
        m.ID
    });

    public RadioactiveSourceWorkingLifeExtensionSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.RadioactiveSourceWorkingLifeExtension> DbSet => db.RadioactiveSourceWorkingLifeExtensions;

}

/// <summary>
/// Supplies only the query; no comparer is defined for this table.
/// </summary>
public class RadResponderResponseSyncProcessor : DoNothingSyncProcessor<DbModels.RadResponderResponse>
{
    public RadResponderResponseSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.RadResponderResponse> DbSet => db.RadResponderResponses;
}

/// <summary>
/// Supplies only the query; no comparer is defined for this table.
/// </summary>
public class RadResponderResultSyncProcessor : DoNothingSyncProcessor<DbModels.RadResponderResult>
{
    public RadResponderResultSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.RadResponderResult> DbSet => db.RadResponderResults;

}

public class ReferencePointSyncProcessor : DbSetSyncProcessor<DbModels.ReferencePoint>
{
    /// <summary>
    /// Keyed on ID alone; the trailing comma in the projection has no effect.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.ReferencePoint> EntityComparer { get; } = new EntityEqualityComparer<DbModels.ReferencePoint>(r => new
    {
        r.ID,
    });

    public ReferencePointSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.ReferencePoint> DbSet => db.ReferencePoints;

}

public class ReportDefinitionSyncProcessor : DbSetSyncProcessor<DbModels.Reporting.ReportDefinition>
{
    /// <summary>
    /// Keyed on the revision's GroupId and Version, so two definitions in the same group with the
    /// same version are paired. The `!` operators only suppress nullable warnings and add no null
    /// check, so the key presumes Revision is set and loaded.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.Reporting.ReportDefinition> EntityComparer { get; } = new EntityEqualityComparer<DbModels.Reporting.ReportDefinition>(m => new
    {
        m.Revision!.GroupId,
        m.Revision!.Version
    });

    public ReportDefinitionSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.Reporting.ReportDefinition> DbSet => db.ReportDefinitions;

}

public class ReportSubscriptionSyncProcessor : DbSetSyncProcessor<DbModels.Reporting.ReportSubscription>
{
    /// <summary>
    /// Keyed on ID alone.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.Reporting.ReportSubscription> EntityComparer { get; } = new EntityEqualityComparer<DbModels.Reporting.ReportSubscription>(m => new
    {
        m.ID
    });

    public ReportSubscriptionSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.Reporting.ReportSubscription> DbSet => db.ReportSubscriptions;

}

public class ReturnCheckSyncProcessor : DbSetSyncProcessor<DbModels.EventTriggers.ReturnChecks.ReturnCheck>
{
    /// <summary>
    /// Keyed on ID alone.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.EventTriggers.ReturnChecks.ReturnCheck> EntityComparer { get; } = new EntityEqualityComparer<DbModels.EventTriggers.ReturnChecks.ReturnCheck>(m => new
    {
        m.ID
    });

    public ReturnCheckSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.EventTriggers.ReturnChecks.ReturnCheck> DbSet => db.ReturnChecks;

}

public class RoleSyncProcessor : DbSetSyncProcessor<DbModels.Role>
{
    /// <summary>
    /// Keyed on Name, so roles pair across sides by name even when their IDs differ.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.Role> EntityComparer { get; } = new EntityEqualityComparer<DbModels.Role>(m => new
    {
        m.Name
    });

    public RoleSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.Role> DbSet => db.Roles;

}

public class RoutineTestDefinitionSyncProcessor : DbSetSyncProcessor<DbModels.RoutineTesting.Abstractions.RoutineTestDefinition>
{
    /// <summary>
    /// Keyed on ID alone. The query covers the abstract definition type, so every subclass,
    /// ServiceDefinition included, flows through this processor.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.RoutineTesting.Abstractions.RoutineTestDefinition> EntityComparer { get; } = new EntityEqualityComparer<DbModels.RoutineTesting.Abstractions.RoutineTestDefinition>(m => new
    {
        m.ID
    });

    public RoutineTestDefinitionSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    /// <summary>
    /// Only this processor marks its DbSet with JsonIgnore, which keeps the query out of
    /// Newtonsoft.Json serialization of the processor.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    protected override IQueryable<DbModels.RoutineTesting.Abstractions.RoutineTestDefinition> DbSet => db.RoutineTestDefinitions;

    /// <summary>
    /// Takes the base query of new and modified entries and re-sorts it. The new OrderByDescending
    /// becomes the primary sort, superseding any order the base may have applied.
    /// </summary>
    protected override IQueryable<ChangeEntry> GetNewAndModifiedQuery(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to)
    {
        // Sorting the boolean descending puts true (ServiceDefinition) before false, and ties are
        // broken by DateSyncModified ascending. For example, A (service, 10:00), B (other, 09:00)
        // and C (service, 08:00) come out as C, A, B.
        return base.GetNewAndModifiedQuery(syncSourceId, from, to)
            .OrderByDescending(m => m.Entity is DbModels.RoutineTesting.ServiceDefinition) //service definitions first
            .ThenBy(m => m.Entity.DateSyncModified); //secondary sort order
    }
}

public class RoutineTestFieldDefinitionSyncProcessor : DbSetSyncProcessor<DbModels.RoutineTesting.RoutineTestFieldDefinition>
{
    /// <summary>
    /// Keyed on ID alone.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.RoutineTesting.RoutineTestFieldDefinition> EntityComparer { get; } = new EntityEqualityComparer<DbModels.RoutineTesting.RoutineTestFieldDefinition>(m => new
    {
        m.ID
    });

    public RoutineTestFieldDefinitionSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.RoutineTesting.RoutineTestFieldDefinition> DbSet => db.RoutineTestFieldDefinitions;

}

public class RoutineTestFieldValueSyncProcessor : DbSetSyncProcessor<DbModels.RoutineTesting.RoutineTestFieldValue>
{
    /// <summary>
    /// Keyed on ID alone.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.RoutineTesting.RoutineTestFieldValue> EntityComparer { get; } = new EntityEqualityComparer<DbModels.RoutineTesting.RoutineTestFieldValue>(m => new
    {
        m.ID
    });

    public RoutineTestFieldValueSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.RoutineTesting.RoutineTestFieldValue> DbSet => db.RoutineTestFieldValues;

}

public class RoutineTestResultSyncProcessor : DbSetSyncProcessor<DbModels.RoutineTesting.Abstractions.RoutineTestResult>
{
    /// <summary>
    /// Keyed on ID alone. This processor does not override the query ordering, unlike the
    /// definition processor.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.RoutineTesting.Abstractions.RoutineTestResult> EntityComparer { get; } = new EntityEqualityComparer<DbModels.RoutineTesting.Abstractions.RoutineTestResult>(m => new
    {
        m.ID
    });

    public RoutineTestResultSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.RoutineTesting.Abstractions.RoutineTestResult> DbSet => db.RoutineTestResults;

}

public class SamplePointMeasurementSyncProcessor : DbSetSyncProcessor<DbModels.SamplePoints.SamplePointMeasurement>
{
    /// <summary>
    /// Keyed on ID alone; the trailing comma has no effect.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.SamplePoints.SamplePointMeasurement> EntityComparer { get; } = new EntityEqualityComparer<DbModels.SamplePoints.SamplePointMeasurement>(r => new
    {
        r.ID,
    });

    public SamplePointMeasurementSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.SamplePoints.SamplePointMeasurement> DbSet => db.SamplePointMeasurements;

}

public class SamplePointRequestSyncProcessor : DbSetSyncProcessor<DbModels.Abstract.SamplePointRequest>
{
    /// <summary>
    /// Keyed on ID alone, over the abstract request type, so every request subclass is covered by
    /// this one processor.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.Abstract.SamplePointRequest> EntityComparer { get; } = new EntityEqualityComparer<DbModels.Abstract.SamplePointRequest>(r => new
    {
        r.ID,
    });

    public SamplePointRequestSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.Abstract.SamplePointRequest> DbSet => db.SamplePointRequests;

}

public class SamplePointSyncProcessor : DbSetSyncProcessor<DbModels.SamplePoints.Abstractions.SamplePoint>
{
    /// <summary>
    /// Keyed on ID alone, over the abstract sample point type, so all concrete sample point kinds
    /// share this processor.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.SamplePoints.Abstractions.SamplePoint> EntityComparer { get; } = new EntityEqualityComparer<DbModels.SamplePoints.Abstractions.SamplePoint>(r => new
    {
        r.ID,
    });

    public SamplePointSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.SamplePoints.Abstractions.SamplePoint> DbSet => db.SamplePoints;

}

public class ScenarioMeasurementGroupMeasurandSyncProcessor : DbSetSyncProcessor<DbModels.ScenarioMeasurementGroupMeasurand>
{
    /// <summary>
    /// Keyed on ID alone, so measurand rows pair by their own identity, not by the group and
    /// measurand they link.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.ScenarioMeasurementGroupMeasurand> EntityComparer { get; } = new EntityEqualityComparer<DbModels.ScenarioMeasurementGroupMeasurand>(m => new
    {
        m.ID
    });

    public ScenarioMeasurementGroupMeasurandSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.ScenarioMeasurementGroupMeasurand> DbSet => db.ScenarioMeasurementGroupMeasurands;

}

public class ScenarioMeasurementGroupSensorReferenceSyncProcessor : DbSetSyncProcessor<DbModels.ScenarioMeasurementGroupSensorReference>
{
    /// <summary>
    /// Keyed on ID alone, so sensor reference rows pair by their own identity, not by the group and
    /// sensor they link.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.ScenarioMeasurementGroupSensorReference> EntityComparer { get; } = new EntityEqualityComparer<DbModels.ScenarioMeasurementGroupSensorReference>(m => new
    {
        m.ID
    });

    public ScenarioMeasurementGroupSensorReferenceSyncProcessor(Database.CoreDbContext dbContext) : base(dbContext) { }

    protected override IQueryable<DbModels.ScenarioMeasurementGroupSensorReference> DbSet => db.ScenarioMeasurementGroupSensorReferences;

}
