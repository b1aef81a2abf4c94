/*
 * Saves sync status changes on a domain's record. Each call creates its own service scope and
 * DomainDbContext, and writes only when the stored value differs from the new one.
 */
using System;
using Sylenix.Logging;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Sync;
using QualaNor.Core.Sync.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Client;

public class SyncStatePersistenceService : ISyncStatePersistenceService
{
    private readonly IServiceScopeFactory serviceScopeFactory;
    private static ILogger log => LogHelper.GetLogger<SyncStatePersistenceService>();

    public SyncStatePersistenceService(IServiceScopeFactory serviceScopeFactory)
    {
        this.serviceScopeFactory = serviceScopeFactory;
    }

    public void PersistSyncConnectionState(ISyncConfig syncConfig, HubConnectionState newState)
    {
        // Taken before the database work so that the stored connect or disconnect time reflects
        // when the call started.
        var now = DateTimeOffset.UtcNow;
        using (var serviceScope = this.serviceScopeFactory.CreateScope())
        using (var db = serviceScope.ServiceProvider.GetRequiredService<DomainDbContext>())
        {
            // Find returning null for an unknown domain makes the next line throw a
            // NullReferenceException.
            var domain = db.Domains.Find(syncConfig.DomainId);

            // Repeated reports of the same state do nothing, so the stored timestamps keep the
            // time of the first transition.
            if (domain.ClientToHostConnectionState != newState)
            {
                log.Info(m => m("Persisting a change in sync connection state from {0} to {1} for domain '{2}'.", domain.ClientToHostConnectionState, newState, syncConfig.DomainId));
                // Only Connected and Disconnected record a timestamp. Any other state changes
                // ClientToHostConnectionState but leaves both dates as they are.
                switch (newState)
                {
                    case HubConnectionState.Disconnected:
                        domain.HostDateDisconnected = now;
                        break;
                    case HubConnectionState.Connected:
                        domain.HostDateConnected = now;
                        break;
                }

                domain.ClientToHostConnectionState = newState;
                db.SaveChanges();
            }
        }
    }

    /// <summary>
    /// Uses the same compare-then-save pattern as above, but takes the domain id directly and logs
    /// nothing.
    /// </summary>
    public void PersistFullSyncState(Guid domainId, FullSyncQueueStatus newState)
    {
        using (var serviceScope = this.serviceScopeFactory.CreateScope())
        using (var db = serviceScope.ServiceProvider.GetRequiredService<DomainDbContext>())
        {
            var domain = db.Domains.Find(domainId);
            if (domain.FullSyncQueueStatus != newState)
            {
                domain.FullSyncQueueStatus = newState;
                db.SaveChanges();
            }
        }
    }
}
