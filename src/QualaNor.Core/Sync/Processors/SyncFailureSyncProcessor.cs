/*
 * Points the do-nothing sync processor base at the SyncFailures table, overriding only the source
 * query.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class SyncFailureSyncProcessor : DoNothingSyncProcessor<SyncFailure>
{
    public SyncFailureSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<SyncFailure> DbSet => db.SyncFailures;
}
