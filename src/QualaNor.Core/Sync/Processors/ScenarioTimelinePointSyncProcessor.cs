/*
 * Feeds the ScenarioTimelinePoints table into the generic DbSet sync processor and tells it to
 * recognise records by ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class ScenarioTimelinePointSyncProcessor : DbSetSyncProcessor<ScenarioTimelinePoint>
{
    public ScenarioTimelinePointSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<ScenarioTimelinePoint> DbSet => db.ScenarioTimelinePoints;

    /// <summary>
    /// Changing this projection changes which records sync treats as the same entity.
    /// </summary>
    protected override ISyncEqualityComparer<ScenarioTimelinePoint> EntityComparer { get; } =
        new EntityEqualityComparer<ScenarioTimelinePoint>(m => new { m.ID });
}
