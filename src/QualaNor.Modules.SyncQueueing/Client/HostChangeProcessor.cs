/*
 * Applies changes received from the host to the local database and acknowledges them back through
 * the SignalR sync client. A batch is first applied as one unit with a single SaveChanges and
 * acknowledged as a whole. If that throws anything other than a transient network failure,
 * TryProcessHostChange retries each change in its own unit and each is acknowledged in turn.
 * Before applying a change, ProcessHostChangePayload checks whether a failure is already recorded
 * for the same entity and reprocesses that failure first.
 */
using System.Diagnostics;
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework.Extensions;
using MR.EntityFrameworkCore.KeysetPagination;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Extensions;
using QualaNor.Modules.SyncQueueing.Abstractions;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client;

public class HostChangeProcessor : SyncChangeProcessor
{
    static ILogger log => LogHelper.GetLogger<HostChangeProcessor>();

    public HostChangeProcessor(
        ISignalRSyncClientService signalRSyncClient,
        SyncFailure.ISyncFailureQueueReader syncFailureQueueReader,
        ISyncConflictResolver syncConflictResolver)
        : base(signalRSyncClient, syncFailureQueueReader, syncConflictResolver)
    {
    }

    public async Task ProcessHostChangeCollection(
        IReadOnlyCollection<Messages.Abstractions.SyncChangePayload> hostChangePayloads,
        CancellationToken cancellationToken)
    {
        try
        {
            await db.ExecuteWithTrackerCleanup(async () =>
            {
                foreach (var hostChangePayload in hostChangePayloads)
                {
                    await ProcessHostChangePayload(hostChangePayload, cancellationToken).ConfigureAwait(false);
                }
                
                // One save for the whole batch, reached only after every payload has been
                // processed, so nothing from the batch is written unless all of them succeeded.
                db.SaveChanges();
            }).ConfigureAwait(false);
            
            
            //Acknowledge after all good...
            await signalRSyncClient.AcknowledgeChanges(hostChangePayloads, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception er) when (er.IsTransientNetworkFailure() == false)
        {
            //We failed to process the batch. Try to reprocess each individually so we process as many as possible.
            log.Error(m => m("An error occurred when processing a batch of host changes. Falling back to processing changes individually."), er);

            // Each change is retried in its own save, so one bad change cannot block the rest, and is
            // acknowledged once applied or recorded as a failure, which then carries it.
            // Transient network failures skip this fallback and propagate.
            foreach (var hostChangePayload in hostChangePayloads)
            {
                await TryProcessHostChange(hostChangePayload, cancellationToken).ConfigureAwait(false);
                // Reached only when TryProcessHostChange returns, either after success or after
                // saving a non-transient failure; a transient failure propagates out of the loop
                // and leaves this change and the later ones unacknowledged.
                await signalRSyncClient.AcknowledgeChange(hostChangePayload, cancellationToken).ConfigureAwait(false);
            }
        }
    }

    public async Task TryProcessHostChange(
        SyncChangePayload hostChangePayload,
        CancellationToken cancellationToken)
    {
        // The callback passed below fills this once a client payload is produced, so the error
        // path can hand it to OnError; it stays null if the error comes earlier.
        Messages.Abstractions.SyncChangePayload? clientChangePayload = null;
        
        try
        {
            log.Trace(m => m("Processing {0} ({1}) change received from the host... (changeNo: {2})", 
                hostChangePayload.ChangeEntry.EntityClrTypeFullName,
                hostChangePayload.ChangeEntry.ChangeType,
                hostChangePayload.ChangeEntry.ChangeNo));
            
            var stopwatch = Stopwatch.StartNew();
            
            await db.ExecuteWithTrackerCleanup(async () =>
            {
                await ProcessHostChangePayload(
                    hostChangePayload, 
                    cancellationToken,
                    p => clientChangePayload = p)
                    .ConfigureAwait(false);
                
                db.SaveChanges();
            }).ConfigureAwait(false);
            
            log.Trace(m => m("Processed {0} ({1}) change received from the host in {2:0.00}ms. (changeNo: {3})", 
                hostChangePayload.ChangeEntry.EntityClrTypeFullName,
                hostChangePayload.ChangeEntry.ChangeType,
                stopwatch.Elapsed.TotalMilliseconds,
                hostChangePayload.ChangeEntry.ChangeNo));
        }
        catch (Exception er) when (er.IsTransientNetworkFailure() == false)
        {
            // The failure is recorded in a separate ExecuteWithTrackerCleanup call with its own
            // SaveChanges; transient network failures are not caught here and reach the caller.
            await db.ExecuteWithTrackerCleanup(async () =>
            {
                syncFailureHandler.OnError(clientChangePayload, hostChangePayload, er);

                var trackedEntities = db.ChangeTracker.Entries()
                    .Where(m => 
                        m.State == Microsoft.EntityFrameworkCore.EntityState.Added ||
                        m.IsModified() ||
                        m.State == Microsoft.EntityFrameworkCore.EntityState.Deleted)
                    .ToArray();
                
                db.SaveChanges();
            }).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// When a failure already exists for the same EntityId, the incoming change is merged into it
    /// with UpdateSyncFailure and the failure is reprocessed. The host change is applied and
    /// OnSuccess reported only if that leaves HostEntityInfo null; otherwise the method ends with
    /// neither.
    /// </summary>
    async Task ProcessHostChangePayload(
        SyncChangePayload hostChangePayload,
        CancellationToken cancellationToken,
        Action<Messages.Abstractions.SyncChangePayload>? onClientChangePayload = null)
    {
        Messages.Abstractions.SyncChangePayload? clientChangePayload = null;
        
        if (failureQueueReader.TryGetFailureForEntity(hostChangePayload.ChangeEntry.EntityId, out var syncEntryFailure))
        {
            log.Trace(m => m("Failure Found {0}, Updating and Reprocessing Failure", syncEntryFailure));
            
            hostChangePayload.UpdateSyncFailure(syncEntryFailure);
            await ProcessFailure(syncEntryFailure.ID, cancellationToken).ConfigureAwait(false);

            if (syncEntryFailure.HostEntityInfo == null)
            {
                log.Trace(m => m("Incoming host change {0} no longer has a corresponding failure record. Starting host change processing.",
                    hostChangePayload));
                
                // The callback forwards the client payload to onClientChangePayload, which
                // TryProcessHostChange supplies and the batch path leaves null.
                await ProcessHostChange(hostChangePayload, cancellationToken, p => onClientChangePayload?.Invoke(clientChangePayload = p))
                    .ConfigureAwait(false);

                syncFailureHandler.OnSuccess(hostChangePayload.ChangeEntry);
            }
        }
        else
        {
            await ProcessHostChange(hostChangePayload, cancellationToken, p => onClientChangePayload?.Invoke(clientChangePayload = p))
                .ConfigureAwait(false);
            
            syncFailureHandler.OnSuccess(hostChangePayload.ChangeEntry);
        }
    }
}
