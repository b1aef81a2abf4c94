/*
 * Syncs the SystemAlertLevels table through the generic DbSet sync processor, identifying levels
 * by Name instead of ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class SystemAlertLevelSyncProcessor : DbSetSyncProcessor<SystemAlertLevel>
{
    public SystemAlertLevelSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<SystemAlertLevel> DbSet => db.SystemAlertLevels;

    /// <summary>
    /// Name is the whole key, so no ID takes part in matching.
    /// </summary>
    protected override ISyncEqualityComparer<SystemAlertLevel> EntityComparer { get; } =
        new EntityEqualityComparer<SystemAlertLevel>(m => new { m.Name });
}
