/*
 * Syncs SensorResultCheckCriterion records through the generic DbSet sync processor, keyed by ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class SensorResultCheckCriterionSyncProcessor : DbSetSyncProcessor<SensorResultCheckCriterion>
{
    public SensorResultCheckCriterionSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// The entity's set on CoreDbContext is ReturnCheckCriteria, not a property named after the
    /// type.
    /// </summary>
    protected override IQueryable<SensorResultCheckCriterion> DbSet => db.ReturnCheckCriteria;

    protected override ISyncEqualityComparer<SensorResultCheckCriterion> EntityComparer { get; } =
        new EntityEqualityComparer<SensorResultCheckCriterion>(m => new { m.ID });
}
