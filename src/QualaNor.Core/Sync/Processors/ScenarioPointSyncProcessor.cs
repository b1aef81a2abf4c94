/*
 * Binds the ScenarioPoints table of CoreDbContext to the generic DbSet sync processor, matching
 * records by ID through an anonymous-object key.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class ScenarioPointSyncProcessor : DbSetSyncProcessor<ScenarioPoint>
{
    public ScenarioPointSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<ScenarioPoint> DbSet => db.ScenarioPoints;

    protected override ISyncEqualityComparer<ScenarioPoint> EntityComparer { get; } =
        new EntityEqualityComparer<ScenarioPoint>(m => new { m.ID });
}
