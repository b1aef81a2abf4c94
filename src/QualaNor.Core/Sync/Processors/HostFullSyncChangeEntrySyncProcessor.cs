/*
 * Points the DoNothingSyncProcessor base at the SyncHostFullSyncEntries set, defining no comparer
 * or conflict handling of its own for these entries.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;
using System.Linq;
using QualaNor.Core.Database;

namespace QualaNor.Core.Sync.Processors;

public class HostFullSyncChangeEntrySyncProcessor : DoNothingSyncProcessor<HostFullSyncChangeEntry>
{
    public HostFullSyncChangeEntrySyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<HostFullSyncChangeEntry> DbSet => db.SyncHostFullSyncEntries;
}
