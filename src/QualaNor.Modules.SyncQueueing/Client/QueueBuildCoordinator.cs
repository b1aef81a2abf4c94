using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.FullSync;

namespace QualaNor.Modules.SyncQueueing.Client
{
    /// <summary>
    /// This class coordinates the creation of full sync queue builds across multiple services that
    /// may be instantiated several times across multiple threads.
    /// </summary>
    public class QueueBuildCoordinator
    {
        private static ILogger log => LogHelper.GetLogger<QueueBuildCoordinator>();

        private readonly IFullSyncApplicator fullSyncApplicator;
        private readonly ISyncStatePersistenceService syncStateTracker;

        private readonly ConcurrentDictionary<Guid, Lazy<Task>> runningDomainBuilds =
            new ConcurrentDictionary<Guid, Lazy<Task>>();

        public QueueBuildCoordinator(
            IFullSyncApplicator fullSyncApplicator,
            ISyncStatePersistenceService syncStatePersistenceService)
        {
            this.fullSyncApplicator = fullSyncApplicator;
            this.syncStateTracker = syncStatePersistenceService;
        }

        /// <summary>
        /// Fire-and-forget: async void, so every exception must be caught here or it escapes to the
        /// thread pool.
        /// </summary>
        internal async void ResumeFullSyncQueueBuild(Guid domainId)
        {
            try
            {
                bool added = false;
                try
                {
                    log.Debug(m => m("Starting full-sync outbound queue build for domain {0}.", domainId));

                    // GetOrAdd allows us to check whether the value is about to be added by a competing
                    // thread, and thus, this current method is the one that ends up adding it. The
                    // factory may run on competing threads, so it only wraps the build in a Lazy;
                    // the build starts once, from the Lazy that was stored.
                    var runningBuildTask = this.runningDomainBuilds.GetOrAdd(
                        domainId,
                        key => new Lazy<Task>(async () =>
                        {
                            // Set inside the stored Lazy's build so only the caller whose Lazy was
                            // stored removes the entry afterwards.
                            added = true;

                            try
                            {
                                // State moves QueueBuilding, then QueueBuildCompleted or QueueBuildFailed, so a persisted
                                // QueueBuilding means a build was started and never reached an end
                                // state.
                                syncStateTracker.PersistFullSyncState(domainId, FullSyncQueueStatus.QueueBuilding);

                                await this.fullSyncApplicator
                                    .RebuildClientOutboundQueue(domainId, CancellationToken.None)
                                    .ConfigureAwait(false);

                                syncStateTracker.PersistFullSyncState(domainId, FullSyncQueueStatus.QueueBuildCompleted);
                            }
                            catch (Exception e)
                            {
                                log.Error(
                                    m => m("An error occurred when building the full sync queue on the client."),
                                    e);

                                syncStateTracker.PersistFullSyncState(domainId, FullSyncQueueStatus.QueueBuildFailed);
                            }
                        }));


                    await runningBuildTask.Value.ConfigureAwait(false);

                    log.Debug(m => m("Finished full-sync outbound queue build for domain {0}.", domainId));
                }
                finally
                {
                    // Removing the entry lets a later call start a new build for the domain; a
                    // caller that only joined must not remove it.
                    if (added)
                    {
                        runningDomainBuilds.TryRemove(domainId, out _);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(m => m("Exception occurred when resuming full-sync outbound queue build for domain {0}.",
                    domainId), e);
            }
        }

        /// <summary>
        /// Returns at once when no build is running for the domain; cancellation stops only the
        /// wait, not the build.
        /// </summary>
        public async Task WaitForCurrentBuildAsync(Guid domainId, CancellationToken cancellationToken)
        {
            if (runningDomainBuilds.TryGetValue(domainId, out var existingBuildTask))
            {
                log.Debug(m => m("Waiting for current full-sync outbound queue build for domain {0}.", domainId));

                await existingBuildTask.Value.WaitAsync(cancellationToken).ConfigureAwait(false);

                log.Debug(m => m("Finished waiting for current full-sync outbound queue build for domain {0}.", domainId));
            }
        }
    }
}
