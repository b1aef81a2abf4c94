/*
 * Registers the SyncConflicts table with the do-nothing sync processor base; only the source query
 * is overridden, with no key or comparer.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class SyncConflictSyncProcessor : DoNothingSyncProcessor<SyncConflict>
{
    public SyncConflictSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<SyncConflict> DbSet => db.SyncConflicts;
}
