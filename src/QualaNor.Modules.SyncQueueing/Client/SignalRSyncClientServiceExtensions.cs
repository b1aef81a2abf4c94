/*
 * Sends acknowledgements of received host changes through the SignalR sync client, reading change
 * numbers and the full-sync flag from each payload's PendingHostChangeEntry. AcknowledgeChange
 * sends one acknowledgement per payload. AcknowledgeChanges collapses a batch into at most two:
 * the highest full-sync change number and the highest change-set number.
 */
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Host;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client;

public static class SignalRSyncClientServiceExtensions
{
    #region Public methods

    /// <summary>
    /// Acknowledges the specified host change payload.
    /// </summary>
    /// <param name="signalRSyncClient">The SignalR synchronization client.</param>
    /// <param name="hostChangePayload">The host change payload.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>An awaitable task.</returns>
    public static async Task AcknowledgeChange(this ISignalRSyncClientService signalRSyncClient, SyncChangePayload hostChangePayload, CancellationToken cancellationToken)
    {
        // The payload's entry is cast directly, so an entry of any other type throws here. The
        // cast result supplies only the full-sync flag.
        var changeNo = ((PendingHostChangeEntry)hostChangePayload.ChangeEntry);

        var changeAcknowledgement = new ChangeAcknowledgement
        {
            IsFullSyncEntry = changeNo.IsFullSyncEntry,
            HostChangeNo = hostChangePayload.ChangeEntry.ChangeNo
        };

        await signalRSyncClient.AcknowledgeChange(changeAcknowledgement, cancellationToken).ConfigureAwait(false);
    }

    public static async Task AcknowledgeChanges(this ISignalRSyncClientService signalRSyncClient, IReadOnlyCollection<SyncChangePayload> hostChangePayloads, CancellationToken cancellationToken)
    {
        // Entries that are not PendingHostChangeEntry are skipped. Max over the nullable
        // projection yields null rather than throwing when no full-sync entry remains, including
        // for an empty batch.
        var fullSyncMaxChangeNo = hostChangePayloads.Select(m => m.ChangeEntry).OfType<PendingHostChangeEntry>().Where(m => m.IsFullSyncEntry).Select(m => (long?)m.ChangeNo).Max();

        if (fullSyncMaxChangeNo != null)
        {
            var changeAcknowledgement = new ChangeAcknowledgement
            {
                IsFullSyncEntry = true,
                HostChangeNo = fullSyncMaxChangeNo.Value
            };
            await signalRSyncClient.AcknowledgeChange(changeAcknowledgement, cancellationToken).ConfigureAwait(false);
        }

        // Same reduction for change-set entries: for full-sync numbers 3 and 7 and change-set
        // numbers 5 and 9, the batch sends (true, 7) then (false, 9).
        var changeSetMaxChangeNo = hostChangePayloads.Select(m => m.ChangeEntry).OfType<PendingHostChangeEntry>().Where(m => !m.IsFullSyncEntry).Select(m => (long?)m.ChangeNo).Max();

        if (changeSetMaxChangeNo != null)
        {
            var changeAcknowledgement = new ChangeAcknowledgement
            {
                IsFullSyncEntry = false,
                HostChangeNo = changeSetMaxChangeNo.Value
            };
            await signalRSyncClient.AcknowledgeChange(changeAcknowledgement, cancellationToken).ConfigureAwait(false);
        }
    }

    #endregion
}
