/*
 * Points the do-nothing sync processor base at the SyncQueue set, whose SyncQueueItem type comes
 * from the NewSyncConcept namespace.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors
{
    public class SyncQueueItemSyncProcessor : DoNothingSyncProcessor<SyncQueueItem>
    {
        public SyncQueueItemSyncProcessor(CoreDbContext dbContext) : base(dbContext)
        {
        }

        protected override IQueryable<SyncQueueItem> DbSet => db.SyncQueue;
    }
}
