using Microsoft.EntityFrameworkCore;

using QualaNor.Core.Database;
using QualaNor.Core.DbModels;

using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Modules.Sync.Extensions
{
    public static class CoreDbContextExtensions
    {
        /// <summary>
        /// A null client id means a new client: it gets every full-sync entry and the whole host
        /// change history, unfiltered.
        /// </summary>
        public static IQueryable<PendingHostChangeEntry> GetPendingHostChangesForClient(this CoreDbContext dbContext, Guid? syncClientId)
        {
            var fullSyncChanges = dbContext.GetFullSyncChangesForClient(syncClientId).AsSyncChangeEntries(isFullSyncEntry: true);

            var fullSyncChangesSorted = fullSyncChanges
                .Select(e => new { SortDiscriminator = 0, Entry = e }); // The hard coded 0 here indicates that full sync entries always should be sorted first.

            var hostChanges = dbContext.GetHostChangesForClient(syncClientId).AsSyncChangeEntries(isFullSyncEntry: false);

            var hostChangesSorted = hostChanges.Select(e => new { SortDiscriminator = 1, Entry = e }); // The hard coded 1 here indicates that host changes only should be returned if no full sync changes are ready to push.

            // Sorting on the discriminator first puts every full-sync entry ahead of any host
            // change, whatever the change numbers; ChangeNo only orders entries within each group.
            var mergedList = fullSyncChangesSorted.Concat(hostChangesSorted)
                .OrderBy(x => x.SortDiscriminator)
                .ThenBy(x => x.Entry.ChangeNo)
                .Select(x => x.Entry);

            return mergedList;
        }

        private sealed class SyncClientHostChangeEntry
        {
            public Guid SyncClientId { get; set; }

            public HostChangeEntry Entry { get; set; }
        }

        public static IReadOnlyDictionary<Guid, long> GetPendingHostChangesCountsForClients(this CoreDbContext dbContext, IReadOnlyCollection<SyncClient> syncClients)
        {
            // An empty input returns an empty map without touching the database.
            if (syncClients.Count == 0)
            {
                return new Dictionary<Guid, long>();
            }

            var syncClientIds = syncClients.Select(c => c.ID).ToList();
            var fullSyncChanges = dbContext
                .GetFullSyncChangesForClients(syncClientIds)
                .GroupBy(e => e.SyncClientId);

            var fullSyncChangeCountPerClient = fullSyncChanges
                .Select(g => new { SyncClientId = g.Key, Count = g.Count() })
                .ToDictionary(x => x.SyncClientId, x => x.Count);

            // NOTE:
            // Once the code "leaves" the server side, we cannot evaluate SyncChangeEntryBase.LatestChangeNo (and related fields) because that would rely upon server side tracking data which isn't known on the client.
            // Instead, we need to do this the "manual" way and query the client > last known change no beforehand:

            var hostChangeCountsPerClient = new Dictionary<Guid, long>();
            // A client that never pulled counts from 0, so for it every host change number up to
            // the latest is pending, minus those it originated.
            long latestHostChangeNo = dbContext.SyncHostChangeHistory.Select(h => (long?)h.ChangeNo).Max() ?? 0;
            // One count query runs per client, so cost grows with the number of clients passed in.
            foreach (var syncClient in syncClients)
            {
                long lastHostChangeNo = syncClient.LastHostChangeNo ?? 0;
                var hostChangeCount = dbContext.SyncHostChangeHistory
                    .Count(h => h.SyncClientOriginatorId == syncClient.ID && h.ChangeNo > lastHostChangeNo);
                // Worked example: latest 120, client last pulled 100, 5 of the 20 newer changes
                // came from this client, so 20 - 5 = 15 host changes are still to push.
                long inLatestHostChangeNoNotPulled = latestHostChangeNo - lastHostChangeNo;
                long notPushedCount = inLatestHostChangeNoNotPulled - hostChangeCount;
                // Clients without full-sync entries are missing from the dictionary; TryGetValue
                // leaves the count at 0 so they still get a total.
                fullSyncChangeCountPerClient.TryGetValue(syncClient.ID, out int fullSyncChangeCount);
                hostChangeCountsPerClient[syncClient.ID] = fullSyncChangeCount + notPushedCount;
            }

            return hostChangeCountsPerClient;
        }

        /// <summary>
        /// Projects both entry kinds to one shape so the two queries can be concatenated and stay
        /// translatable to SQL.
        /// </summary>
        private static IQueryable<PendingHostChangeEntry> AsSyncChangeEntries<TSyncChangeEntryBase>(this IQueryable<TSyncChangeEntryBase> queryable, bool isFullSyncEntry) where TSyncChangeEntryBase : SyncChangeEntryBase
        {
            var result = queryable.Select(e => new PendingHostChangeEntry
            {
                IsFullSyncEntry = isFullSyncEntry,
                ChangeNo = e.ChangeNo,
                ChangeType = e.ChangeType,
                EntityClrTypeFullName = e.EntityClrTypeFullName,
                EntityId = e.EntityId,
                EntityKey = e.EntityKey
            });
            return result;
        }

        private static IQueryable<HostFullSyncChangeEntry> GetFullSyncChangesForClient(this CoreDbContext dbContext, Guid? syncClientId)
        {
            if (syncClientId is null) // if we are pushing to a new sync client we only return the entries to push for the host.
            {
                return dbContext.SyncHostFullSyncEntries;
            }

            return dbContext.GetFullSyncChangesForClients(new[] { syncClientId.Value });
        }

        private static IQueryable<HostFullSyncChangeEntry> GetFullSyncChangesForClients(this CoreDbContext dbContext, IReadOnlyCollection<Guid> syncClientIds)
        {
            return dbContext.SyncHostFullSyncEntries.Where(e => syncClientIds.Contains(e.SyncClientId));
        }

        private static IQueryable<HostChangeEntry> GetHostChangesForClient(this CoreDbContext dbContext, Guid? syncClientId)
        {
            if (syncClientId is null) // if we are pushing to a new sync client we only return the entries to push for the host.
            {
                return dbContext.SyncHostChangeHistory;
            }

            return dbContext.GetHostChangesForClients(new[] { syncClientId.Value })
                .Select(x => x.Entry);
        }

        private static IQueryable<SyncClientHostChangeEntry> GetHostChangesForClients(this CoreDbContext dbContext, IReadOnlyCollection<Guid> syncClientIds)
        {
            // Cross join of the requested clients with the history, keeping changes the client did
            // not originate and that are newer than its last pulled number; a null
            // LastHostChangeNo keeps all of them.
            var result = (
                from c in dbContext.SyncClients.Where(c => syncClientIds.Contains(c.ID))
                from h in dbContext.SyncHostChangeHistory
                where
                    h.SyncClientOriginatorId != c.ID &&
                    (c.LastHostChangeNo == null || h.ChangeNo > c.LastHostChangeNo.Value)
                select new SyncClientHostChangeEntry
                {
                    SyncClientId = c.ID,
                    Entry = h
                }
            );

            return result;
        }
    }
}
