/*
 * Keeps one SyncConnectionManager per domain whose SyncMode is Queued, keyed by domain id in a
 * thread-safe cache. The constructor subscribes to EF save notifications and then seeds the cache
 * from the stored domains. Each later save removes, restarts or adds managers for the sync
 * configurations it touched. Dispose unsubscribes and disposes every cached manager.
 */
using Sylenix.CS.Universal.Concurrency;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Sync.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Client;

/// <summary>
/// The synchronization configuration monitor.
/// </summary>
/// <seealso cref="System.IDisposable" />
public class SyncConfigMonitor : IDisposable
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SyncConfigMonitor" /> class.
    /// </summary>
    /// <param name="serviceScopeFactory">The service scope factory.</param>
    /// <param name="syncConnectionManagerFactory">The sync connection manager factory.</param>
    public SyncConfigMonitor(IServiceScopeFactory serviceScopeFactory, SyncConnectionManagerFactory syncConnectionManagerFactory)
    {
        this.syncConnectionManagerFactory = syncConnectionManagerFactory;

        // Subscribing to a static event ties this instance to the tracker until Dispose
        // unsubscribes it.
        EfObservableDbTracker.SavedChanges += EfObservableDbTracker_SavedChanges;

        using (var scope = serviceScopeFactory.CreateScope())
        {
            var domainDbContext = scope.ServiceProvider.GetRequiredService<DomainDbContext>();

            // Domains are enumerated inside the scope, because the context is disposed when the
            // scope ends.
            var syncEnabledDomains = domainDbContext.Domains.Where(d => d.SyncMode == SyncMode.Queued);

            foreach (var syncEnabledDomain in syncEnabledDomains)
            {
                AddSyncManager(syncEnabledDomain);
            }
        }
    }

    #endregion

    #region Public methods

    public void Dispose()
    {
        EfObservableDbTracker.SavedChanges -= EfObservableDbTracker_SavedChanges;

        // Keys are copied with ToList so entries can be removed while looping.
        foreach (var domainId in syncConnectionManagerCache.Keys.ToList())
        {
            syncConnectionManagerCache.Remove(domainId, out var syncConnectionManager);
            syncConnectionManager?.Dispose();
        }
    }

    #endregion

    #region Private methods

    private SyncConnectionManager? CreateSyncConnectionManager(ISyncConfig syncConfig)
    {
        SyncConnectionManager? syncConnectionManager = null;

        // A queued domain without a host URL, or marked offline, gets no manager. AddSyncManager
        // still caches null for it, so the domain id stays a key.
        if (!string.IsNullOrEmpty(syncConfig.SyncHostUrl) && !syncConfig.IsClientOffline)
        {
            syncConnectionManager = syncConnectionManagerFactory.Invoke(syncConfig);
            syncConnectionManager.Start();
        }

        return syncConnectionManager;
    }

    /// <summary>
    /// Deletions are handled first, then changed configurations are torn down and rebuilt, then
    /// inserted ones are added.
    /// </summary>
    private void EfObservableDbTracker_SavedChanges(object? sender, SavedChangesEventArgs e)
    {
        if (e != null)
        {
            foreach (var oldItem in e.OldItems.OfType<ISyncConfig>())
            {
                RemoveSyncManager(oldItem);
            }

            // Only modifications that SyncConfigComparer sees as different restart a manager. A
            // new SyncInterval restarts it, while a save that leaves all compared values equal
            // leaves the manager running.
            var changedItems =
                e.ModifiedItems.Where(m => m.Entity is ISyncConfig)
                    .Where(m => !SyncConfigComparer.Instance.Equals(m.OriginalEntity as ISyncConfig, m.Entity as ISyncConfig))
                    .Select(m => m.Entity)
                    .OfType<ISyncConfig>();

            foreach (var changedItem in changedItems)
            {
                RemoveSyncManager(changedItem);
                // If SyncMode was changed away from Queued, the removal above stands and
                // AddSyncManager adds nothing.
                AddSyncManager(changedItem);
            }

            foreach (var newItem in e.NewItems.OfType<ISyncConfig>())
            {
                AddSyncManager(newItem);
            }
        }
    }

    private void RemoveSyncManager(ISyncConfig syncConfig)
    {
        // A null manager, cached for offline or URL-less domains, is skipped by the
        // null-conditional Dispose.
        syncConnectionManagerCache.Remove(syncConfig.DomainId, out var syncConnectionManager);
        syncConnectionManager?.Dispose();
    }

    private void AddSyncManager(ISyncConfig syncConfig)
    {
        if (syncConfig.SyncMode != SyncMode.Queued)
        {
            return;
        }

        var syncConnectionManager = CreateSyncConnectionManager(syncConfig);

        syncConnectionManagerCache.Add(syncConfig.DomainId, syncConnectionManager);
    }

    #endregion

    #region Private fields

    private readonly SyncConnectionManagerFactory syncConnectionManagerFactory;
    private readonly ThreadSafeDictionary<Guid, SyncConnectionManager?> syncConnectionManagerCache = new();

    #endregion
}
