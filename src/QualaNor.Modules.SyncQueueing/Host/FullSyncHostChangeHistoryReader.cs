/*
 * Reads a sync client's full-sync entries from the host database in batches, lowest change number
 * first. Each ReadNext call opens its own short-lived context, limited to the client's domain, and
 * runs a no-tracking query filtered by the client id. It returns at most take entries as an array.
 * The explicit interface member forwards to the protected override, so both paths give the same
 * result.
 */
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Modules.SyncQueueing.Host;

public class FullSyncHostChangeHistoryReader : DatabaseQueueReader<HostFullSyncChangeEntry, HostFullSyncChangeEntry>, IFullSyncHostChangeHistoryReader
{
    readonly Guid syncClientId;
    readonly Guid domainId;

    public FullSyncHostChangeHistoryReader(Guid syncClientId, Guid domainId)
    {
        this.syncClientId = syncClientId;
        this.domainId = domainId;
    }

    protected override IReadOnlyCollection<HostFullSyncChangeEntry> ReadNext(int take)
    {
        // A new context per call; the array is materialised before the context is disposed.
        using (var db = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId))) // only access the client's own history.
        {
            // Nothing returned is tracked, which suits entities that outlive this context.
            db.ChangeTracker.QueryTrackingBehavior = Microsoft.EntityFrameworkCore.QueryTrackingBehavior.NoTracking;
            return db.SyncHostFullSyncEntries
                .Where(m => m.SyncClientId == syncClientId)
                .OrderBy(m => m.ChangeNo)
                .Take(take)
                .ToArray();
        }
    }

    /// <summary>
    /// Lets callers holding IFullSyncHostChangeHistoryReader reach the protected batch read.
    /// </summary>
    IReadOnlyCollection<HostFullSyncChangeEntry> IFullSyncHostChangeHistoryReader.ReadNext(int take)
    {
        return ReadNext(take);
    }
}
