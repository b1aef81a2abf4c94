/*
 * Syncs the SensorResults table through the generic DbSet sync processor; the SensorResult type
 * comes from the SensorTypes namespace, not DbModels.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.SensorTypes;

namespace QualaNor.Core.Sync.Processors;

public class SensorResultSyncProcessor : DbSetSyncProcessor<SensorResult>
{
    public SensorResultSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<SensorResult> DbSet => db.SensorResults;

    /// <summary>
    /// Records pair by ID alone.
    /// </summary>
    protected override ISyncEqualityComparer<SensorResult> EntityComparer { get; } =
        new EntityEqualityComparer<SensorResult>(m => new { m.ID });
}
