/*
 * Syncs the SystemAlerts table through the generic DbSet sync processor, keyed by ID, unlike
 * SystemAlertLevel, which keys on Name.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class SystemAlertSyncProcessor : DbSetSyncProcessor<SystemAlert>
{
    public SystemAlertSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<SystemAlert> DbSet => db.SystemAlerts;

    protected override ISyncEqualityComparer<SystemAlert> EntityComparer { get; } =
        new EntityEqualityComparer<SystemAlert>(m => new { m.ID });
}
