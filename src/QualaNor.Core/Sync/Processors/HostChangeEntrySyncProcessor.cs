/*
 * Points the DoNothingSyncProcessor base at the SyncHostChangeHistory set, adding no matching or
 * conflict logic for host change entries.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;
using System.Linq;
using QualaNor.Core.Database;

namespace QualaNor.Core.Sync.Processors;

public class HostChangeEntrySyncProcessor : DoNothingSyncProcessor<HostChangeEntry>
{
    public HostChangeEntrySyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<HostChangeEntry> DbSet => db.SyncHostChangeHistory;
}
