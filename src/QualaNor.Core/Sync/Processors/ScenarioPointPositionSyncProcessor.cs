/*
 * Binds the ScenarioPointPositions table to the generic DbSet sync processor and keys sync
 * matching on the entity's ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class ScenarioPointPositionSyncProcessor : DbSetSyncProcessor<ScenarioPointPosition>
{
    public ScenarioPointPositionSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<ScenarioPointPosition> DbSet => db.ScenarioPointPositions;

    /// <summary>
    /// Initialised once per processor instance, so every comparison this processor makes shares the
    /// same comparer.
    /// </summary>
    protected override ISyncEqualityComparer<ScenarioPointPosition> EntityComparer { get; } =
        new EntityEqualityComparer<ScenarioPointPosition>(m => new { m.ID });
}
