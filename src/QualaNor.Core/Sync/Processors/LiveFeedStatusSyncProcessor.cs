/*
 * Points the DoNothingSyncProcessor base at the LiveFeedStatuses set, supplying only the query
 * source for live feed statuses.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Video;
using QualaNor.Core.Sync.Processors.Abstractions;
using System.Linq;

namespace QualaNor.Core.Sync.Processors;

public class LiveFeedStatusSyncProcessor : DoNothingSyncProcessor<LiveFeedStatus>
{
    public LiveFeedStatusSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<LiveFeedStatus> DbSet => db.LiveFeedStatuses;
}
