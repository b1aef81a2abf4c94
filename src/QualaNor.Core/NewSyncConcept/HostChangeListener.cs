/*
 * Handles one table on the client side of a sync session by subscribing, in Start, to the
 * DbSyncClient's update and step-completion events. Each update's entries for this table are
 * applied through the table's sync processor. The first failure, or none, is sent back keyed by
 * the first applied entry. Step-completion messages for this table complete the NewAndModified or
 * Deleted task the caller awaits. Stop unsubscribes and cancels whichever of those tasks is still
 * open.
 */
using Sylenix.CS.EventArguments;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.SignalR.HubProxies;
using QualaNor.Core.Sync.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.NewSyncConcept;

/// <summary>
/// The client side of one table in a sync session: applies the changes the host sends for it,
/// answers each one, and completes when the host reports the table's steps done.
/// </summary>
public class HostChangeListener
{
    private static ILogger log => LogHelper.GetLogger<HostChangeListener>();

    private readonly string syncProcessorFullName;
    private readonly DbSyncClient client;
    private readonly IAuthContext authContext;
    /// <summary>
    /// Continuations run asynchronously, so code awaiting a step does not run inside the client's
    /// event-raising call.
    /// </summary>
    private readonly TaskCompletionSource hostNewAndModifiedCompletion = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly TaskCompletionSource hostDeletedCompletion = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public HostChangeListener(string syncProcessorFullName, DbSyncClient client, IAuthContext authContext)
    {
        this.syncProcessorFullName = syncProcessorFullName;
        this.client = client;
        this.authContext = authContext;
    }

    public Task HostNewAnModifiedCompletionReceivedTask => hostNewAndModifiedCompletion.Task;

    public Task HostDeletedCompletionReceivedTask => hostDeletedCompletion.Task;

    /// <summary>
    /// Updates and completions raised before Start are not seen by this listener.
    /// </summary>
    public void Start()
    {
        client.HostToClientUpdateReceived += OnHostToClientUpdateReceived;
        client.HostStepCompletionReceived += OnHostStepCompletionReceived;
    }

    /// <summary>
    /// Stops listening; waits still pending end as cancelled.
    /// </summary>
    public void Stop()
    {
        client.HostToClientUpdateReceived -= OnHostToClientUpdateReceived;
        client.HostStepCompletionReceived -= OnHostStepCompletionReceived;
        // TrySetCanceled leaves an already completed step as it is; only unfinished waits end as
        // cancelled.
        hostNewAndModifiedCompletion.TrySetCanceled();
        hostDeletedCompletion.TrySetCanceled();
    }

    /// <summary>
    /// An async void handler is awaited by no one, so every failure is caught and logged here.
    /// </summary>
    private async void OnHostToClientUpdateReceived(object sender, EventArgs<DbSetSyncResponse> args)
    {
        // Every listener receives every update, and each keeps only its own table's entries; a
        // null Entries counts as empty.
        var entries = args.Item.Entries?.Where(m => m.SyncProcessorFullName == syncProcessorFullName).ToArray() ?? [];
        if (entries.Length == 0)
            return;

        try
        {
            IReadOnlyCollection<Core.DbModels.SyncFailure> failures;
            using (var db = new CoreDbContext(authContext))
            {
                // A new context per update, disposed before the answer is sent; only the first
                // failure is reported back.
                failures = DbSetSyncProcessorFactory.CreateNew(db, syncProcessorFullName).HandleResponse(null, entries);
            }
            // The host matches answers by the ID of the first entry it sent.
            await client.SendChangeResponse(entries[0], failures.FirstOrDefault(), CancellationToken.None).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            log.Error(m => m("Could not apply a host change to {0}.", syncProcessorFullName), ex);
        }
    }

    private void OnHostStepCompletionReceived(object sender, EventArgs<SyncStepCompletionArgs> args)
    {
        if (args.Item.SyncProcessorFullName != syncProcessorFullName)
            return;

        // Any step other than NewAndModified completes the Deleted step.
        if (args.Item.SyncStep == SyncStep.NewAndModified)
            hostNewAndModifiedCompletion.TrySetResult();
        else
            hostDeletedCompletion.TrySetResult();
    }
}
