/*
 * Reads a batch of up to the requested number of pending host change entries for one sync client.
 * Each call opens a fresh database context with full access to one domain. The explicit interface
 * member forwards to the protected override, so callers through IPendingHostChangeReader run the
 * same query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Modules.Sync.Extensions;
using QualaNor.Modules.SyncQueueing.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Host
{
    public class PendingHostChangeReader : DatabaseQueueReader<SyncChangeEntryBase, SyncChangeEntryBase>, IPendingHostChangeReader
    {
        private readonly Guid syncClientId;
        private readonly Guid domainId;

        public PendingHostChangeReader(Guid syncClientId, Guid domainId)
        {
            this.syncClientId = syncClientId;
            this.domainId = domainId;
        }

        protected override IReadOnlyCollection<SyncChangeEntryBase> ReadNext(int take)
        {
            // A new context per call keeps no state between batches. NoTracking suits entries that
            // are only read, and ToArray materializes them before the context is disposed.
            using var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId));
            dbContext.ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;

            var result = dbContext.GetPendingHostChangesForClient(syncClientId).Take(take).ToArray();

            return result;
        }

        IReadOnlyCollection<SyncChangeEntryBase> IPendingHostChangeReader.ReadNext(int take) => ReadNext(take);
    }
}
