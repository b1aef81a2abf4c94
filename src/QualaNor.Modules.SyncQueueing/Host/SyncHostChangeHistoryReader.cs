/*
 * Reads host change history entries that a sync client has not yet acknowledged and did not
 * originate itself, in ascending change-number order, a batch at a time. The extension method
 * wraps the batch read to fetch a single entry. Each call opens its own domain-scoped,
 * non-tracking context, so nothing is cached between reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Modules.SyncQueueing.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Host
{
    public static class ISyncHostChangeHistoryReaderExtensions
    {
        /// <summary>
        /// Asks for a batch of one; a null or empty batch yields null.
        /// </summary>
        public static HostChangeEntry? ReadNext(this ISyncHostChangeHistoryReader reader)
        {
            var entries = reader.ReadNext(1);
            return entries?.FirstOrDefault();
        }
    }

    public class SyncHostChangeHistoryReader : DatabaseQueueReader<HostChangeEntry, HostChangeEntry>, ISyncHostChangeHistoryReader
    {
        private readonly Guid syncClientId;
        private readonly Guid domainId;

        public SyncHostChangeHistoryReader(Guid syncClientId, Guid domainId)
        {
            this.syncClientId = syncClientId;
            this.domainId = domainId;
        }

        protected override IReadOnlyCollection<HostChangeEntry> ReadNext(int take)
        {
            using var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId));
            dbContext.ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;

            // The client's LastHostChangeNo comes from a subquery. If it is null, either because
            // nothing has been acknowledged or because no client row exists, every entry
            // qualifies; otherwise only later numbers do. Example: with LastHostChangeNo 41,
            // entries from 42 onward pass unless this client originated them.
            var result = dbContext.SyncHostChangeHistory
                           .Select(h => new { h, lastChangeNo = dbContext.SyncClients.Where(c => c.ID == syncClientId).Select(c => c.LastHostChangeNo).FirstOrDefault() })
                           .Where(h => 
                                h.h.SyncClientOriginatorId != syncClientId 
                                && (h.lastChangeNo == null 
                                    || h.h.ChangeNo > h.lastChangeNo))
                           .OrderBy(h => h.h.ChangeNo)
                           .Select(h => h.h)
                           .Take(take).ToArray();

            return result;
        }

        IReadOnlyCollection<HostChangeEntry> ISyncHostChangeHistoryReader.ReadNext(int take) => ReadNext(take);
    }
}
