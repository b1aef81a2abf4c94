/*
 * Runs the client sync loop in the background and reports its lifecycle through State and
 * StateChanged. Each pass handles one unit of work in fixed priority: a batch of host changes,
 * otherwise a batch of outbound client changes, otherwise a single stored failure. When all three
 * queues are empty, it waits until any reader signals new work. StartProcessing owns the
 * CancellationTokenSource, and StopProcessing only cancels it. StartProcessing then resets the
 * state and the source when the loop ends.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Nito.AsyncEx;
using QualaNor.Core;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Observable;
using QualaNor.Modules.SyncQueueing.Client.SyncFailure;
using QualaNor.Core.Sync.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Client
{
    public class SyncProcessManager : IQueueProcessor, IDisposable
    {
        /// <summary>
        /// Largest number of host changes read per pass. For example, 120 pending changes are
        /// handled as 50, 50 and 20 over three passes.
        /// </summary>
        private const int HOST_CHANGE_BATCH_SIZE = 50;
        private const int CLIENT_CHANGE_BATCH_SIZE = 50;

        private readonly ISyncClientOutboundQueueReader outboundQueueReader;
        private readonly ISyncFailureQueueReader syncFailureQueueReader;
        private readonly HostChangeReader hostChangeReader;
        private readonly ISignalRSyncClientService signalRSyncClient;
        private readonly ISyncConflictResolver conflictResolver;
        private readonly ISyncClientOutboundQueueWriter outboundQueueWriter;

        /// <summary>
        /// Non-null exactly while a run is active; IsRunning and the start and stop guards depend
        /// on this.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private SyncProcessManagerState state;

        public event EventHandler StateChanged;

        private static ILogger log => LogHelper.GetLogger<SyncProcessManager>();

        public SyncProcessManager(
            ISignalRSyncClientService signalRSyncClient,
            ISyncClientOutboundQueueReader outboundQueueReader,
            ISyncClientOutboundQueueWriter outboundQueueWriter,
            ISyncConflictResolver conflictResolver,
            ISyncFailureQueueReader syncFailureQueueReader,
            HostChangeReader hostChangeReader
        )
        {
            this.outboundQueueReader = outboundQueueReader;
            this.outboundQueueWriter = outboundQueueWriter;
            this.signalRSyncClient = signalRSyncClient;
            this.conflictResolver = conflictResolver;
            this.syncFailureQueueReader = syncFailureQueueReader;
            this.hostChangeReader = hostChangeReader;
        }

        public void Dispose()
        {
            StopProcessing();
        }

        public bool IsRunning => cancellationTokenSource != null;

        public SyncProcessManagerState State
        {
            get => this.state;
            // Assigning the current value does nothing, so StateChanged fires only on a real
            // change, on whichever thread set the state.
            private set
            {
                if (this.state == value)
                {
                    return;
                }

                this.state = value;
                log.Info(m => m("Sync process manager state changed to '{0}'.", value));
                this.StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only signals cancellation. The state change to Stopped and the clearing of the token
        /// source happen in StartProcessing once Process returns or throws.
        /// </summary>
        public void StopProcessing()
        {
            var cts = this.cancellationTokenSource;
            if (cts == null)
            {
                log.Warn("The process is not running. Unable to stop process.");
                return;
            }

            log.Debug("Stopping the process...");
            cts.Cancel();
            log.Debug("Stopped the process.");
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or see its exceptions. The outer
        /// catch logs anything that escapes.
        /// </summary>
        public async void StartProcessing()
        {
            try
            {
                if (this.cancellationTokenSource != null)
                {
                    log.Warn("The process is already running. Unable to start process again.");
                    return;
                }

                using (var cts = new CancellationTokenSource())
                {
                    try
                    {
                        this.cancellationTokenSource = cts;
                        log.Debug("Processing has started.");
                        this.State = SyncProcessManagerState.Running;
                        await Process(cts.Token).ConfigureAwait(false);
                        // If Process returns after cancellation was requested, the run counts as
                        // Stopped; otherwise it counts as Completed.
                        if (cts.IsCancellationRequested)
                        {
                            log.Debug("Processing the outbound queue has been cancelled. Processing has finished.");
                            this.State = SyncProcessManagerState.Stopped;
                            return;
                        }

                        log.Debug("Processing has finished.");
                        this.State = SyncProcessManagerState.Completed;
                    }
                    catch (OperationCanceledException) when (cts.IsCancellationRequested)
                    {
                        log.Debug("Processing the outbound queue has been cancelled. Processing has finished.");
                        this.State = SyncProcessManagerState.Stopped;
                    }
                    catch (Exception e)
                    {
                        log.Error("An error occurred when processing the outbound queue. Processing has finished.", e);
                        this.State = SyncProcessManagerState.Faulted;
                    }
                    finally
                    {
                        // Cleared in finally on every exit path so that StartProcessing can be
                        // called again.
                        this.cancellationTokenSource = null;
                    }
                }
            }
            catch(Exception e)
            {
                log.Error("An error occurred when processing the outbound queue. Processing has finished.", e);
            }
        }

        private async Task Process(CancellationToken cancellationToken)
        {
            // Each pass does at most one unit of work and then starts again at the top, so newly
            // arrived host changes always go ahead of pending client pushes and failure retries.
            while (!cancellationToken.IsCancellationRequested)
            {
                
                var hostChanges = await hostChangeReader.ReadNext(HOST_CHANGE_BATCH_SIZE, cancellationToken).ConfigureAwait(false);

                if (hostChanges != null && hostChanges.Count > 0)
                {
                    // A new processor is created for each batch and disposed when that batch is
                    // done.
                    using (var hostChangeProcessor = new HostChangeProcessor(
                               signalRSyncClient, 
                               syncFailureQueueReader, 
                               conflictResolver
                               )
                    )
                    {
                        await hostChangeProcessor.ProcessHostChangeCollection(hostChanges, cancellationToken).ConfigureAwait(false);
                    }
                }
                else
                {
                    var outboundClientChanges = await outboundQueueReader.ReadNext(CLIENT_CHANGE_BATCH_SIZE, cancellationToken).ConfigureAwait(false);

                    if (outboundClientChanges != null && outboundClientChanges.Count > 0)
                    {
                        using (var clientChangePusher = new ClientChangePusher(
                                   signalRSyncClient, 
                                   outboundQueueWriter,
                                   syncFailureQueueReader,
                                   conflictResolver
                        )) 
                        { 
                            await clientChangePusher.ProcessClientChangeCollection(outboundClientChanges, cancellationToken).ConfigureAwait(false);
                        }
                    }
                    else
                    {
                        // Only one failure is read per pass, so host and client queues are checked
                        // again between retries.
                        var failure = (await syncFailureQueueReader.ReadNext(1, cancellationToken).ConfigureAwait(false))?.FirstOrDefault();
                        if (failure != null)
                        {
                            using (var syncFailureProcessor = new SyncFailureProcessor(
                                       signalRSyncClient, 
                                       syncFailureQueueReader, 
                                       conflictResolver
                                       )
                            )
                            {
                                await syncFailureProcessor.ProcessFailure(failure, cancellationToken).ConfigureAwait(false);
                            }
                        }
                        else
                        {
                            // The wait source is cancelled by the run's token through Register,
                            // and also once the first wait finishes.
                            using (var waitCts = new CancellationTokenSource())
                            using (cancellationToken.Register(waitCts.Cancel))
                            {
                                var waitForHostChanges = hostChangeReader.WaitForChangeToBecomeAvailable(waitCts.Token);
                                var waitForPush = outboundQueueReader.WaitForChangeToBecomeAvailable(waitCts.Token);
                                var waitForFailures = syncFailureQueueReader.WaitForChangeToBecomeAvailable(waitCts.Token);
                            
                                // Whichever reader signals first ends the wait. The loop then
                                // re-reads the queues in priority order, whichever reader it was.
                                await Task.WhenAny(
                                    waitForPush, 
                                    waitForHostChanges,
                                    waitForFailures
                                ).ConfigureAwait(false);
                                // Cancels the waits still pending so that they do not keep
                                // listening after this pass.
                                waitCts.Cancel();
                            }
                        }
                    }
                    
                }
            }
        }
        
    }
}
