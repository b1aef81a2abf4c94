/*
 * Handles one stored sync failure by passing its ID to the shared ProcessFailure logic of
 * SyncChangeProcessor, using the same client, failure reader and conflict resolver.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Interfaces;
using QualaNor.Modules.SyncQueueing.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client.SyncFailure;

public class SyncFailureProcessor: SyncChangeProcessor
{
    public SyncFailureProcessor(
        ISignalRSyncClientService signalRSyncClient,
        ISyncFailureQueueReader syncFailureQueueReader,
        ISyncConflictResolver syncConflictResolver
    ) : base (signalRSyncClient,  syncFailureQueueReader, syncConflictResolver)
    {
    }
        
    /// <summary>
    /// Only the failure's ID is passed on, so the base class works from that ID rather than from
    /// this instance.
    /// </summary>
    public async Task ProcessFailure(SyncEntryFailure syncEntryFailure, CancellationToken cancellationToken)
    {
        await base.ProcessFailure(syncEntryFailure.ID, cancellationToken).ConfigureAwait(false);
    }
}
