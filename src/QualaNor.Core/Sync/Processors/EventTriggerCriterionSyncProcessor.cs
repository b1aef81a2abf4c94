/*
 * Syncs event trigger criteria through the DbSetSyncProcessor base. It reads rows from the
 * EventTriggerCriteria set and matches host and client rows by ID alone.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class EventTriggerCriterionSyncProcessor : DbSetSyncProcessor<EventTriggerCriterion>
{
    /// <summary>
    /// Only ID is compared, so two criteria with different IDs never count as the same row, even
    /// when their contents agree.
    /// </summary>
    protected override ISyncEqualityComparer<EventTriggerCriterion> EntityComparer { get; } = new EntityEqualityComparer<EventTriggerCriterion>(m => new { m.ID });

    public EventTriggerCriterionSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<EventTriggerCriterion> DbSet => db.EventTriggerCriteria;
}
