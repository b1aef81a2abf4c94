/*
 * Points the DoNothingSyncProcessor base at the MediaServers set and adds no sync rules of its
 * own.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class MediaServerSyncProcessor : DoNothingSyncProcessor<MediaServer>
{
    public MediaServerSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<MediaServer> DbSet => db.MediaServers;
}
