/*
 * Points the do-nothing sync processor base at the SyncOccurrences set of CoreDbContext, supplying
 * the query for SyncOccurrence records.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class SyncOccurenceSyncProcessor : DoNothingSyncProcessor<SyncOccurrence>
{
    public SyncOccurenceSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<SyncOccurrence> DbSet => db.SyncOccurrences;
}
