/*
 * Keeps one PeriodicSyncManager for each domain whose SyncMode is Periodic, keyed by domain ID.
 * The constructor fills the cache from the domain table and subscribes to the static SavedChanges
 * event. Later domain inserts, updates and deletes then start, restart or stop the matching
 * manager. Every change to the cache goes through syncLock. Dispose unsubscribes from the event
 * and disposes each cached manager.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Core.Sync
{
    public class PeriodicSyncMonitor : IDisposable
    {
        private readonly ThreadSafeDictionary<Guid, PeriodicSyncManager> periodicSyncManagerCache = new ThreadSafeDictionary<Guid, PeriodicSyncManager>();

        private readonly object syncLock = new object();

        public PeriodicSyncMonitor(IServiceScopeFactory serviceScopeFactory)
        {
            ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;

            using (var scope = serviceScopeFactory.CreateScope())
            {
                var domainDb = scope.ServiceProvider.GetRequiredService<DomainDbContext>();
                // The query is enumerated inside the scope, before the context is disposed.
                var domains = domainDb.Domains.Where(d => d.SyncMode == SyncMode.Periodic);

                foreach (Domain domain in domains)
                {
                    AddSyncManager(domain);
                }
            }
        }

        public void Dispose()
        {
            ObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;

            lock (syncLock)
            {
                // The entries stay in the cache; only their managers are disposed.
                foreach (PeriodicSyncManager? periodicSyncManager in periodicSyncManagerCache.Values.ToList())
                {
                    periodicSyncManager?.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns a snapshot array, so callers can enumerate it while the cache changes.
        /// </summary>
        public IReadOnlyCollection<PeriodicSyncManager> SyncManagers => this.periodicSyncManagerCache.Values.ToArray();

        private PeriodicSyncManager? CreatePeriodicSyncManagerForDomain(ISyncConfig syncConfig)
        {
            // A domain with no SyncInterval gets null here, and AddSyncManager still stores that
            // null in the cache.
            PeriodicSyncManager? periodicSyncManager = null;

            if (syncConfig.SyncInterval.HasValue)
            {
                periodicSyncManager = new PeriodicSyncManager(syncConfig);
                periodicSyncManager.StartSync();
            }

            return periodicSyncManager;
        }

        private void ObservableDbTracker_SavedChanges(object? sender, SavedChangesEventArgs? e)
        {
            if (e != null)
            {
                foreach (Domain deletedDomain in e.OldItems.OfType<Domain>())
                {
                    RemoveSyncManager(deletedDomain);
                }

                // Removing and re-adding under one lock keeps other threads from seeing the domain
                // without a manager in between. A domain changed away from Periodic is only
                // removed, because AddSyncManager returns early for it.
                foreach (Domain modifiedDomain in (IEnumerable<object>)e.ModifiedItems.Select(m => m.Entity).OfType<Domain>())
                {
                    lock (syncLock)
                    {
                        RemoveSyncManager(modifiedDomain);
                        AddSyncManager(modifiedDomain);
                    }
                }

                foreach (Domain addedDomain in (IEnumerable<object>)e.NewItems.OfType<Domain>())
                {
                    AddSyncManager(addedDomain);
                }
            }

            return;
        }

        private void RemoveSyncManager(ISyncConfig syncConfig)
        {
            lock (syncLock)
            {
                periodicSyncManagerCache.Remove(syncConfig.DomainId, out PeriodicSyncManager periodicSyncManager);
                // The null check covers a domain that was stored with a null manager.
                periodicSyncManager?.Dispose();
            }
        }

        private void AddSyncManager(ISyncConfig syncConfig)
        {
            if (syncConfig.SyncMode != SyncMode.Periodic)
            {
                // only support for domains with a sync interval
                return;
            }

            // C# locks are re-entrant, so the nested RemoveSyncManager call can take syncLock
            // again while this method holds it.
            lock (syncLock)
            {
                // A domain already held has its manager replaced.
                RemoveSyncManager(syncConfig);
                var periodicSyncManager = CreatePeriodicSyncManagerForDomain(syncConfig);
                periodicSyncManagerCache.Add(syncConfig.DomainId, periodicSyncManager);
            }
        }
    }
}
