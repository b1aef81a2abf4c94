/*
 * Syncs event triggers through the DbSetSyncProcessor base, reading from the EventTriggers set.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class EventTriggerSyncProcessor : DbSetSyncProcessor<EventTrigger>
{
    /// <summary>
    /// Two triggers count as the same one when both Name and SensorTypeId match; the ID plays no
    /// part in the match.
    /// </summary>
    protected override ISyncEqualityComparer<EventTrigger> EntityComparer { get; } = new EntityEqualityComparer<EventTrigger>(m => new { m.Name, m.SensorTypeId });

    public EventTriggerSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<EventTrigger> DbSet => db.EventTriggers;
}
