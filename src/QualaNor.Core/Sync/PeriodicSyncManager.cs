/*
 * Runs a background loop for one domain that starts a sync whenever the configured interval has
 * passed since the last recorded sync occurrence. StartSync launches the loop once. StopSync or
 * Dispose cancels the shared token, which ends any wait and exits the loop, and after that the
 * instance can't be started again. Each pass reads the most recent sync occurrence from a fresh
 * database context. It then waits for a running sync, runs a new one, or sleeps until the next one
 * is due.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Extensions;
using QualaNor.Core.Sync.Helpers;
using QualaNor.Core.Sync.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Sync
{
    public class PeriodicSyncManager : IDisposable
    {
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        private Task? syncLoop;

        private static ILogger log => LogHelper.GetLogger<PeriodicSyncManager>();

        public PeriodicSyncManager(ISyncConfig syncConfig)
        {
            // The loop reads SyncInterval.Value every time it decides when the next sync is due,
            // so a missing interval is rejected here, up front.
            if (!syncConfig.SyncInterval.HasValue)
            {
                throw new ArgumentException($"An {nameof(PeriodicSyncManager)} can only be used for domain's that have a sync interval.", nameof(syncConfig));
            }

            SyncConfig = syncConfig;
        }

        public void Dispose()
        {
            StopSync();
            cts.Dispose();
        }

        public ISyncConfig SyncConfig {  get; }
        
        public bool IsStopRequested => cts.IsCancellationRequested;
        
        /// <summary>
        /// Before StartSync is called this is false, because the null task falls back to true for
        /// IsCompleted.
        /// </summary>
        public bool IsLooping => !(syncLoop?.IsCompleted ?? true);
        
        public void StartSync()
        {
            if (IsStopRequested)
            {
                throw new InvalidOperationException($"An {nameof(PeriodicSyncManager)} cannot be started once it has been requested to stop.");
            }

            if (IsLooping)
            {
                throw new InvalidOperationException($"An {nameof(PeriodicSyncManager)} cannot be started more than once.");
            }

            // The task is stored, not awaited. The loop runs on its own and reports failures only
            // through the log.
            syncLoop = Sync();
        }

        public void StopSync()
        {
            cts.Cancel();
        }

        private async Task Sync()
        {
            try
            {
                var authContext = AuthContext.GetFullDomainAccess(SyncConfig.DomainId);

                while (!IsStopRequested)
                {
                    // A new context on each pass re-reads the sync occurrences every time round
                    // the loop.
                    using (var db = new CoreDbContext(authContext))
                    {
                        // check prior sync, wait if necessary
                        var mostRecentSync = db.SyncOccurrences.GetMostRecent();

                        if (SyncState.Running.Equals(mostRecentSync?.SyncState))
                        {
                            // if there is a sync running it might be a query to pull sync results to this host. ignore and wait
                            await mostRecentSync.WaitUntilCompleted(cts.Token).ConfigureAwait(false);
                            continue;
                        }
                        else
                        {
                            var syncInterval = SyncConfig.SyncInterval.Value;
                            // When there is no previous sync the value is zero, so the first pass
                            // syncs at once.
                            var timeUntilSynchronous = mostRecentSync?.GetTimeUntilNextSync(syncInterval) ?? TimeSpan.Zero;

                            if (timeUntilSynchronous == TimeSpan.Zero)
                            {
                                await SyncHelper.Current.RunSync(SyncConfig, cts.Token).ConfigureAwait(false);
                                continue;
                            }
                            else
                            {
                                // After the delay the loop reads the latest occurrence again,
                                // because another sync may have been recorded in the meantime.
                                await Task.Delay(timeUntilSynchronous, cts.Token).ConfigureAwait(false);
                            }
                        }
                    }
                }
            }
            catch (TaskCanceledException)
            {
                // ignore, they are stopping the sync
            }
            catch (Exception ex)
            {
                // Any other exception ends the loop for good, and IsLooping then reports false.
                log.Error($"An error occurred when trying to periodically sync.", ex);
            }
        }
    }
}
