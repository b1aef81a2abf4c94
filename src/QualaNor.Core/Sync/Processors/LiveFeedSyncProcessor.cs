/*
 * Points the DoNothingSyncProcessor base at the LiveFeeds set, supplying only the query source for
 * live feeds.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Video;
using QualaNor.Core.Sync.Processors.Abstractions;
using System.Linq;

namespace QualaNor.Core.Sync.Processors;

public class LiveFeedSyncProcessor : DoNothingSyncProcessor<LiveFeed>
{
    public LiveFeedSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<LiveFeed> DbSet => db.LiveFeeds;
}
