/*
 * Controls one run of outbound queue processing at a time through a nullable
 * CancellationTokenSource field, where a non-null field means a run is active. StartProcessing
 * creates the source, stores it, awaits ProcessQueue and clears the field when the run ends.
 * StopProcessing and Dispose request cancellation through the same field.
 */
using QualaNor.Modules.SyncQueueing.Interfaces;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;

namespace QualaNor.Modules.SyncQueueing.Client;

/// <summary>
/// The synchronization queue processor.
/// </summary>
/// <seealso cref="IQueueProcessor" />
public class SyncClientOutboundQueueProcessor : IQueueProcessor, IDisposable
{
    public SyncClientOutboundQueueProcessor(ISignalRSyncClientService signalRSyncClient, ISyncClientOutboundQueueGroupReader queueReader, ISyncClientOutboundQueueWriter queueWriter)
    {
        this.signalRSyncClient = signalRSyncClient;
        this.queueReader = queueReader;
        this.queueWriter = queueWriter;
    }

    #region Public methods

    public void Dispose()
    {
        StopProcessing();
    }

    public void StopProcessing()
    {
        // The field is copied to a local so the null check and Cancel use the same instance even
        // if the run clears the field meanwhile.
        var cts = this.cancellationTokenSource;

        if (cts == null)
        {
            log.Warn("The process is not running. Unable to stop process.");
        }
        else
        {
            log.Debug("Stopping the process...");

            // Cancel does not clear the field; StartProcessing's finally block resets it once the
            // run unwinds.
            cts.Cancel();

            log.Debug("Stopped the process.");
        }
    }

    /// <summary>
    /// Declared async void, so callers cannot await it. Every exception is caught and logged here
    /// because an escaped one would not reach the caller.
    /// </summary>
    public async void StartProcessing()
    {
        try
        {
            if (this.cancellationTokenSource != null)
            {
                log.Warn("The process is already running. Unable to start process again.");
            }
            else
            {
                using var cts = new CancellationTokenSource();

                try
                {
                    this.cancellationTokenSource = cts;

                    log.Debug("Processing has started.");

                    // Only an OperationCanceledException raised after this run's own token was
                    // cancelled counts as a normal finish. Others reach the outer catch and are
                    // logged as errors.
                    await ProcessQueue(cts.Token).ConfigureAwait(false);

                    log.Debug("Processing has finished.");
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested)
                {
                    log.Debug("Processing the outbound queue has been cancelled. Processing has finished.");
                }
                finally
                {
                    // Resetting in finally lets a later StartProcessing call begin a new run after
                    // success, cancellation or failure.
                    this.cancellationTokenSource = null;
                }
            }
        }
        catch (Exception ex)
        {
            log.Error("An error occurred when processing the outbound queue. Processing has finished.", ex);
        }
    }

    #endregion

    #region Private methods

    private async Task ProcessQueue(CancellationToken cancellationToken)
    {
    }

    #endregion

    #region Private fields

    private const int MAX_ATTEMPTS = 3;

    private CancellationTokenSource? cancellationTokenSource;

    private readonly ISignalRSyncClientService signalRSyncClient;
    private readonly ISyncClientOutboundQueueGroupReader queueReader;
    private readonly ISyncClientOutboundQueueWriter queueWriter;

    #endregion

    #region Private properties

    private static ILogger log => LogHelper.GetLogger<SyncClientOutboundQueueProcessor>();

    #endregion

}
