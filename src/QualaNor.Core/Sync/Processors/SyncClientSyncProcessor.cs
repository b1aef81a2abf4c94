/*
 * Registers the SyncClients table with the do-nothing sync processor base, which receives the
 * CoreDbContext and needs no entity comparer from this subclass.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class SyncClientSyncProcessor : DoNothingSyncProcessor<SyncClient>
{
    public SyncClientSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<SyncClient> DbSet => db.SyncClients;
}
