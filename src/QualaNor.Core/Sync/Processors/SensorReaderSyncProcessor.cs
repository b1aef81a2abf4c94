/*
 * Syncs the SensorReaders table through the generic DbSet sync processor, identifying readers by
 * Name rather than ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class SensorReaderSyncProcessor : DbSetSyncProcessor<SensorReader>
{
    public SensorReaderSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<SensorReader> DbSet => db.SensorReaders;

    /// <summary>
    /// Name is the only key member, so equal Names mean the same reader to the comparer.
    /// </summary>
    protected override ISyncEqualityComparer<SensorReader> EntityComparer { get; } =
        new EntityEqualityComparer<SensorReader>(m => new { m.Name });
}
