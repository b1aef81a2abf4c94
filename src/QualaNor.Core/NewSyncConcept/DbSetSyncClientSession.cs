/*
 * Runs one table's part of a client sync session: it sends the client's changes to the host and
 * waits for the host to signal that it has finished sending its own. Start must run first, because
 * both Process methods await tasks on the HostChangeListener it creates. ProcessNewAndModified
 * sends local changes through a ClientChangeSender, then waits for the host's new and modified
 * rows. ProcessDeletes waits separately for the host's delete completion. If Start never ran, Stop
 * does nothing beyond logging.
 */
using System.Threading.Tasks;
using Sylenix.Logging;
using QualaNor.Core.SignalR.HubProxies;
using QualaNor.Core.Sync.Processors.Abstractions;
using Microsoft.Extensions.Logging;

namespace QualaNor.Core.NewSyncConcept;

public class DbSetSyncClientSession
{
    private static ILogger log => LogHelper.GetLogger<DbSetSyncClientSession>();
    
    private readonly DbSyncClientSession session;
    private readonly DbSetSyncProcessor processor;
    private readonly TableSyncSummary clientTableSummary;
    private readonly TableSyncSummary hostTableSummary;
    /// <summary>
    /// Set only by Start and null until then.
    /// </summary>
    private HostChangeListener hostChangeListener;

    public DbSetSyncClientSession(DbSyncClientSession session, DbSetSyncProcessor processor,
        TableSyncSummary clientTableSummary, TableSyncSummary hostTableSummary)
    {
        this.session = session;
        this.processor = processor;
        this.clientTableSummary = clientTableSummary;
        this.hostTableSummary = hostTableSummary;
    }
    
    public void Start(DbSyncClient client)
    {
        log.Debug(m => m("Starting listening for host changes for {0}.", 
            processor.FullName));
        hostChangeListener = new HostChangeListener(processor.FullName, client, session.AuthContext);
        hostChangeListener.Start();
    }

    public void Stop()
    {
        hostChangeListener?.Stop();
        log.Debug(m => m("Stopped listening for host changes for {0}.", processor.FullName));
    }
    
    public async Task ProcessNewAndModified(DbSyncClient client, StartSyncSessionRequest request, CancellationToken cancellationToken)
    {
        log.Debug(m => m("Sending all changes to host. (processor: {0})", processor.FullName));
        var sender = new ClientChangeSender(processor, client);
        // Local changes are sent in full before the wait, so the host has them before the client
        // blocks on the host's completion.
        await sender.Run(request.ClientInfo.ID, request, cancellationToken).ConfigureAwait(false);

        log.Debug(m => m("Waiting to receive all new/modified changes from host... (processor: {0})", processor.FullName));
        // Cancelling stops the listener. The registration is disposed when the method returns, so
        // a later cancel no longer reaches it from here.
        using var registration = cancellationToken.Register(() => hostChangeListener.Stop());
        await hostChangeListener.HostNewAnModifiedCompletionReceivedTask.ConfigureAwait(false);
        log.Debug(m => m("Finished receiving all new/modified changes from host. (processor: {0})", processor.FullName));

    }
    
    public async Task ProcessDeletes(DbSyncClient client,
        StartSyncSessionRequest request, CancellationToken cancellationToken)
    {
        log.Debug(m => m("Waiting to receive all deletes from host... (processor: {0})", processor.FullName));
        // Cancellation is handled as in ProcessNewAndModified, here while waiting for the delete
        // completion.
        using var registration = cancellationToken.Register(() => hostChangeListener.Stop());
        await hostChangeListener.HostDeletedCompletionReceivedTask.ConfigureAwait(false);
        log.Debug(m => m("Finished receiving all deletes from host. (processor: {0})", processor.FullName));

    }
}
