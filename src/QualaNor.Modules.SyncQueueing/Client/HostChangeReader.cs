/*
 * Pulls pending changes from the host, querying only when there may be something to fetch. A
 * "HostChangeOccurred" message or a SignalChangeAvailable call sets shouldPoll and releases an
 * async auto-reset event. ReadNextAsync alternates ReadNext with waits on that event until changes
 * arrive or cancellation is requested.
 */
using System.Diagnostics;
using Sylenix.Logging;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using Nito.AsyncEx;
using QualaNor.Core.Extensions;
using QualaNor.Modules.SyncQueueing.Messages;
using IQueueReader = QualaNor.Modules.SyncQueueing.Interfaces.IQueueReader<QualaNor.Modules.SyncQueueing.Messages.HostSyncChangePayload>;

namespace QualaNor.Modules.SyncQueueing.Client;

public class HostChangeReader : IQueueReader, IDisposable
{
    static ILogger log => LogHelper.GetLogger<HostChangeReader>();

    readonly ISignalRSyncClientService signalRSyncClient;
    readonly System.IDisposable hostChangeHandler;
    readonly AsyncAutoResetEvent changeAvailableSignal = new AsyncAutoResetEvent();

    /// <summary>
    /// Starts true so the first read always queries the host; the connection handler writes it
    /// while the reader loop reads it.
    /// </summary>
    volatile bool shouldPoll = true;
    
    public HostChangeReader(ISignalRSyncClientService signalRSyncClient)
    {
        this.signalRSyncClient = signalRSyncClient;
        
        hostChangeHandler = this.signalRSyncClient.Connection.On("HostChangeOccurred", () =>
        {
            log.Trace(m => m("Host change notification received."));
            SignalChangeAvailable();
        });
    }

    public void Dispose()
    {
        hostChangeHandler.Dispose();
    }
    
    public void SignalChangeAvailable()
    {
        shouldPoll = true;
        changeAvailableSignal.Set();
    }

    public async Task<IReadOnlyCollection<HostSyncChangePayload>> ReadNext(int take, CancellationToken cancellationToken)
    {
        if (shouldPoll == false) return [];
        
        try
        {
            // Cleared before the host call so that a notification arriving during the call sets it
            // back and is not lost.
            shouldPoll = false;
            var stopwatch = Stopwatch.StartNew();
            
            log.Trace(m => m("Reading next changes from the host..."));
            var payload = await signalRSyncClient.GetHostChange(take, cancellationToken).ConfigureAwait(false) ?? [];
            
            log.Trace(m => m("Read next {0} changes from the host in {1:0.00}ms.", payload.Count, stopwatch.Elapsed.TotalMilliseconds));

            // A non-empty page means more may be waiting: with take 100 and 100 returned, the next
            // call queries again, while an empty page leaves the flag false until a notification.
            if (payload.Count > 0)
            {
                shouldPoll = true;
            }
            
            return payload;
        }
        catch (Exception)
        {
            // Restored so the next call retries the host instead of returning empty.
            shouldPoll = true;
            throw;
        }
    }
    
    public async Task<IReadOnlyCollection<HostSyncChangePayload>> ReadNextAsync(int take, CancellationToken cancellationToken)
    {
        IReadOnlyCollection<HostSyncChangePayload> payload = Array.Empty<HostSyncChangePayload>();
        while (payload.Count == 0 && cancellationToken.IsCancellationRequested == false)
        {
            try
            {
                payload = await ReadNext(take, cancellationToken).ConfigureAwait(false) ?? [];
                if (payload.Count == 0)
                {
                    var stopwatch = Stopwatch.StartNew();
                    log.Trace(m => m("Waiting for a change to occur on the host..."));
                    
                    // If Set ran before this wait started, the auto-reset event completes the wait
                    // at once, so a notification between the read and the wait still wakes the
                    // loop.
                    await changeAvailableSignal.WaitAsync(cancellationToken).ConfigureAwait(false);
                    
                    log.Trace(m => m("Finished waiting for a change to occur on the host after {0:0.00}ms.", stopwatch.Elapsed.TotalMilliseconds));
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested == true)
            {
                log.Trace(m => m("Reading the next host change was cancelled."));
            }
        }

        // The result is empty only once cancellation has been requested.
        return payload;
    }

    /// <summary>
    /// Uses the same auto-reset event as ReadNextAsync, so each Set releases just one of the
    /// waiters.
    /// </summary>
    public async Task WaitForChangeToBecomeAvailable(CancellationToken cancellationToken)
    {
        await changeAvailableSignal.WaitAsync(cancellationToken).ConfigureAwait(false);
    }
    
}
