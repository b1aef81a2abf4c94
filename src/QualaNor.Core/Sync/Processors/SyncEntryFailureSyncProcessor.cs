/*
 * Points the do-nothing sync processor base at the SyncEntryFailures table; this subclass
 * overrides only that query.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class SyncEntryFailureSyncProcessor : DoNothingSyncProcessor<SyncEntryFailure>
{
    public SyncEntryFailureSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<SyncEntryFailure> DbSet => db.SyncEntryFailures;
}
