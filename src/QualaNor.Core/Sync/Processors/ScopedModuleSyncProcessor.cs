/*
 * Syncs the ScopedModules table through the generic DbSet sync processor using a composite key.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class ScopedModuleSyncProcessor : DbSetSyncProcessor<ScopedModule>
{
    public ScopedModuleSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<ScopedModule> DbSet => db.ScopedModules;

    /// <summary>
    /// A record matches only when ModuleId, CustomerId and FacilityId all agree; e.g. the same
    /// module under another facility counts as a different row.
    /// </summary>
    protected override ISyncEqualityComparer<ScopedModule> EntityComparer { get; } =
        new EntityEqualityComparer<ScopedModule>(m => new { m.ModuleId, m.CustomerId, m.FacilityId });
}
