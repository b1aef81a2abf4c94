/*
 * Keeps one running OutboundConnectionManager for each enabled, non-deleted outbound endpoint,
 * keyed by endpoint ID in a thread-safe cache. Start subscribes to the global EF save
 * notifications, then loads the enabled endpoints from the database. After that, each save removes
 * the managers of removed endpoints, rebuilds those of modified ones and adds new ones. Stop,
 * which Dispose also calls, unsubscribes and disposes every cached manager. ActiveProcessors
 * exposes the queue processor of each cached manager to writers such as the queue handler.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Core.Handlers {
    public class OutboundEndpointMonitor : IDisposable {
        private readonly OutboundConnectionManagerFactory outboundConnectionManagerFactory;
        /// <summary>
        /// Holds the managers this class owns: each is started when it is inserted and disposed
        /// when it is removed.
        /// </summary>
        private readonly ThreadSafeDictionary<Guid, OutboundConnectionManager> connectionMonitorCache = new ThreadSafeDictionary<Guid, OutboundConnectionManager>();

        public OutboundEndpointMonitor(OutboundConnectionManagerFactory outboundConnectionManagerFactory) {
            this.outboundConnectionManagerFactory = outboundConnectionManagerFactory;
        }

        public void Dispose() {
            Stop();
        }

        public IEnumerable<OutboundQueueProcessor> ActiveProcessors => from m in connectionMonitorCache.Values select m.QueueProcessor;

        public void Start() {
            // Subscribing before the initial query means a save made during loading is still seen,
            // and TryAdd rejects any duplicate IDs.
            EfObservableDbTracker.SavedChanges += EfObservableDbTracker_SavedChanges;
            using var db = new CoreDbContext(AuthContext.FullSystemAccess);
            var endpoints = db.OutboundEndpoints.Where(m => m.IsEnabled).AsEnumerable();
            foreach (var endpoint in endpoints) {
                TryAddQueueProcessor(endpoint);
            }
        }

        public void Stop() {
            EfObservableDbTracker.SavedChanges -= EfObservableDbTracker_SavedChanges;
            // Reverse buffers the keys before the first removal, so removing entries does not
            // change the sequence being walked.
            foreach (var endpointId in connectionMonitorCache.Keys.Reverse()) {
                TryRemoveQueueProcessor(endpointId);
            }
        }

        private void EfObservableDbTracker_SavedChanges(object? sender, SavedChangesEventArgs e) {
            var oldItems = (e.OldItems?.OfType<OutboundEndpoint>()?.ToArray()) ?? Array.Empty<OutboundEndpoint>();
            var modifiedItems = (e.ModifiedItems?.Select(m => m.Entity)?.OfType<OutboundEndpoint>()?.ToArray()) ?? Array.Empty<OutboundEndpoint>();
            var newItems = (e.NewItems?.OfType<OutboundEndpoint>()?.ToArray()) ?? Array.Empty<OutboundEndpoint>();

            foreach (var item in oldItems) {
                TryRemoveQueueProcessor(item);
            }

            // Removing and then adding gives a modified endpoint a fresh manager built from its
            // new state; if it is now disabled or deleted, the add is skipped and it stays
            // removed.
            foreach (var item in modifiedItems) {
                TryRemoveQueueProcessor(item);
                TryAddQueueProcessor(item);
            }

            foreach (var item in newItems) {
                TryAddQueueProcessor(item);
            }
        }

        private void TryRemoveQueueProcessor(OutboundEndpoint endpoint) {
            TryRemoveQueueProcessor(endpoint.ID);
        }

        private void TryRemoveQueueProcessor(Guid endpointId) {
            if (connectionMonitorCache.TryRemove(endpointId, out var processor)) {
                processor.Dispose();
            }
        }

        private void TryAddQueueProcessor(OutboundEndpoint endpoint) {
            if (endpoint.IsEnabled && !endpoint.IsDeleted) {
                var processor = outboundConnectionManagerFactory.Invoke(endpoint);
                // If the ID is already cached, the newly created manager is not started and the
                // existing one stays in place.
                if (connectionMonitorCache.TryAdd(endpoint.ID, processor)) {
                    processor.Start();
                }
            }
        }
    }
}
