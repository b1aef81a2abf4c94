/*
 * Pushes queued outbound client changes to the host and removes them from the outbound queue once
 * delivered. Each call cuts a batch from the front of the given entries. The batch is either a run
 * of entries whose entity has no recorded sync failure, or a single entry whose entity has one. A
 * single item takes the individual path, and several are pushed in one call. Outcomes go through
 * the inherited failure handler and database context, which are saved before entries leave the
 * queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MR.EntityFrameworkCore.KeysetPagination;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync.Interfaces;
using QualaNor.Modules.SyncQueueing.Abstractions;
using QualaNor.Modules.SyncQueueing.Client.SyncFailure;
using QualaNor.Modules.SyncQueueing.ConflictResolution.Abstractions;
using QualaNor.Modules.SyncQueueing.Messages;

namespace QualaNor.Modules.SyncQueueing.Client
{
public class ClientChangePusher : SyncChangeProcessor
{
private readonly ISyncClientOutboundQueueWriter outboundQueueWriter;

private static ILogger log => LogHelper.GetLogger<ClientChangePusher>();


public ClientChangePusher(ISignalRSyncClientService signalRSyncClient, ISyncClientOutboundQueueWriter outboundQueueWriter, ISyncFailureQueueReader syncFailureQueueReader, ISyncConflictResolver syncConflictResolver) :
base(signalRSyncClient, syncFailureQueueReader, syncConflictResolver)
{
this.outboundQueueWriter = outboundQueueWriter;
}

/// <summary>
/// Wrapping the entry in a one-element array sends it through the same batching, so an entity with
/// a recorded failure still takes the failure path.
/// </summary>
public async Task TryPushClientChangeToHost(OutboundClientChangeEntry clientChangeEntry, CancellationToken cancellationToken)
{
await ProcessClientChangeCollection(new[] { clientChangeEntry }, cancellationToken).ConfigureAwait(false);
}

public async Task ProcessClientChangeCollection(IReadOnlyCollection<OutboundClientChangeEntry> clientChangeEntries, CancellationToken cancellationToken)
{
var batch = BuildProcessableBatch(clientChangeEntries);

if (batch.Count == 0)
{
return;
}

if (batch.Count == 1)
{
var batchItem = batch.First();

await ProcessSingleBatchItem(batchItem, cancellationToken).ConfigureAwait(false);
return;
}

var payloads = batch.Select(b => b.Payload).ToArray();

try
{
// An exception in this block is caught below unless it is a transient network failure; a transient
// one propagates to the caller, and entries not yet removed stay queued.
await PushClientChangesToHost(payloads, cancellationToken).ConfigureAwait(false);

foreach (var batchItem in batch)
{
syncFailureHandler.OnSuccess(batchItem.Payload.ChangeEntry);
}

// Saving before RemoveRange persists the recorded successes first; if the save throws, the entries
// are not removed.
db.SaveChanges();

var processedEntries = payloads.Select(m => m.ChangeEntry).Cast<OutboundClientChangeEntry>();

outboundQueueWriter.RemoveRange(processedEntries);
}
catch (Exception er) when (!er.IsTransientNetworkFailure())
{
log.Error(m => m("An error occurred while pushing {0} client changes to host. Falling back to processing changes individually.", payloads.Length), er);

// Only the first item is retried on its own; the other items of the batch are neither pushed nor
// removed by this call.
var batchItem = batch.First();

await ProcessSingleBatchItem(batchItem, cancellationToken).ConfigureAwait(false);
}
}

async Task ProcessSingleBatchItem(ClientChangeBatchItem batchItem, CancellationToken cancellationToken)
{
var clientChangePayload = batchItem.Payload;

try
{
if (batchItem.Failure != null)
{
log.Trace(m => m("Failure Found {0}, Updating and Reprocessing Failure", batchItem.Failure));

clientChangePayload.UpdateSyncFailure(batchItem.Failure);

await ProcessFailure(batchItem.Failure.ID, cancellationToken).ConfigureAwait(false);

// When the failure carries client entity info, no push happens here, yet the entry is still saved
// and removed from the queue below.
if (batchItem.Failure.ClientEntityInfo == null)
{
await PushClientChangeToHost(clientChangePayload, cancellationToken).ConfigureAwait(false);
syncFailureHandler.OnSuccess(clientChangePayload.ChangeEntry);
}
}
else
{
log.Trace(m => m("No failure found for {0} ({1}) change. (changeNo: {2})", clientChangePayload.ChangeEntry.EntityClrTypeFullName, clientChangePayload.ChangeEntry.ChangeType, clientChangePayload.ChangeEntry.ChangeNo));

await PushClientChangeToHost(clientChangePayload, cancellationToken).ConfigureAwait(false);
syncFailureHandler.OnSuccess(clientChangePayload.ChangeEntry);
}

db.SaveChanges();

outboundQueueWriter.Remove((OutboundClientChangeEntry)clientChangePayload.ChangeEntry);

log.Trace(m => m("Removed {0} ({1}) change from the outbound queue. (changeNo: {2})", clientChangePayload.ChangeEntry.EntityClrTypeFullName, clientChangePayload.ChangeEntry.ChangeType, clientChangePayload.ChangeEntry.ChangeNo));
}
catch (Exception er)
{
// The entry is not removed on error, so it stays in the outbound queue; the save persists whatever
// the failure handler recorded.
syncFailureHandler.OnError(clientChangePayload, null, er);

db.SaveChanges();
}
}

private class ClientChangeBatchItem
{
public ClientSyncChangePayload Payload { get; init; }
public SyncEntryFailure Failure { get; init; }
}

/// <summary>
/// Example: for entries A, B, C, D where only C's entity has a failure, the batch is A and B; if
/// A's entity has one, the batch is A alone with its failure. Entries after the cut are not
/// processed by this call.
/// </summary>
private IReadOnlyCollection<ClientChangeBatchItem> BuildProcessableBatch(IReadOnlyCollection<OutboundClientChangeEntry> clientChangeEntries)
{
var batch = new List<ClientChangeBatchItem>();

foreach (OutboundClientChangeEntry entry in clientChangeEntries)
{
// Skip Changes with failures and insert them to be processed individually
if (failureQueueReader.TryGetFailureForEntity(entry.EntityId, out var _foundFailureEntry))
{
if (batch.Count > 0)
{
return batch;
}

// Create Payload last so we always get the latest data
var _failurePayload = CreateClientSyncChangePayload(entry);

batch.Add(new ClientChangeBatchItem()
{
Payload = _failurePayload,
Failure = _foundFailureEntry
});

return batch;
}

var _payload = CreateClientSyncChangePayload(entry);

batch.Add(new ClientChangeBatchItem()
{
Payload = _payload,
Failure = null
});
}

return batch;
}
}

}
