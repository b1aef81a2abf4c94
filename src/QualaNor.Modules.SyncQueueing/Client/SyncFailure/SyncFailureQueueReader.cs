/*
 * Reads unresolved sync failures for the configured domain. Each call opens and disposes its own
 * CoreDbContext with full domain access, and the returned entities are not tracked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Interfaces;
using QualaNor.Modules.SyncQueueing.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client.SyncFailure;

public class SyncFailureQueueReader : DatabaseQueueReader<SyncEntryFailure, SyncEntryFailure>, ISyncFailureQueueReader
{
    private readonly ISyncConfig syncConfig;

    public SyncFailureQueueReader(ISyncConfig syncConfig)
    {
        this.syncConfig = syncConfig;
    }

    /// <summary>
    /// Returns up to take failures that are still unresolved and have fewer than 3 retries, oldest
    /// DateCreated first. For example, a row with RetryCount 3 is never returned here.
    /// </summary>
    protected override IReadOnlyCollection<SyncEntryFailure> ReadNext(int take)
    {
        SyncEntryFailure[] items;
        using (var db = new CoreDbContext(AuthContext.GetFullDomainAccess(this.syncConfig.DomainId)))
        {
            // Because tracking is off, changes made to the returned objects are not saved through
            // this context.
            db.ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;
            items = db.SyncEntryFailures
                .AsNoTracking()
                .Where(
                    m => m.State == SyncEntryFailureState.Unresolved && m.RetryCount < 3
                )
                .OrderBy(m => m.DateCreated)
                .Take(take)
                .ToArray();
        }

        return items;
    }
    
    /// <summary>
    /// Ignores RetryCount and applies no ordering, so when several unresolved failures match either
    /// side's entity id, the query does not fix which one comes back.
    /// </summary>
    public bool TryGetFailureForEntity(Guid entityId, out SyncEntryFailure? syncEntryFailure)
    {
        using (var db = new CoreDbContext(AuthContext.GetFullDomainAccess(this.syncConfig.DomainId)))
        {
            syncEntryFailure = db.SyncEntryFailures.AsNoTracking()
                .Where(m => m.State == SyncEntryFailureState.Unresolved)
                .Where(m => m.ClientEntityInfo!.EntityId == entityId || m.HostEntityInfo!.EntityId == entityId)
                .FirstOrDefault();

            return syncEntryFailure != null;
        }
    }
}
