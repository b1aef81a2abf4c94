/*
 * Runs one table's part of a host sync session, with the persisted sync queue as the shared state
 * between its steps. Queue items are keyed by sync occurrence id, processor full name and change
 * type. ProcessNewAndModified first stores the host's changes as host queue items, then waits
 * until ReceiveClientChanges is completed from outside this class. It then pairs each queued
 * client change with the host change for the same entity key, runs the sync processor on each pair
 * and sends the result to the client. Host changes left unpaired are sent afterwards. Every
 * database step opens its own CoreDbContext under the session's auth context.
 */
using System.Data.Entity;
using Sylenix.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync;
using QualaNor.Core.Sync.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.NewSyncConcept
{
    /// <summary>
    ///     A session that handles sync processing for a single <see cref="DbSet{TEntity}" />.
    /// </summary>
    public class DbSetSyncHostSession
    {
        /// <summary>
        /// Owning session; supplies the sync occurrence id, auth context, client info, host sync
        /// window and the channel used to send changes to the client.
        /// </summary>
        private readonly DbSyncHostSession session;
        private readonly TableSyncSummary clientTableSummary;
        /// <summary>
        /// Source of SyncProcessorFullName; its ProcessedCount is advanced while host changes are
        /// queued.
        /// </summary>
        private readonly TableSyncSummary hostTableSummary;

        /// <summary>
        /// Batch size for one round of ProcessClientQueue: at most this many pairs are synced and
        /// have their client round trips in flight together.
        /// </summary>
        private const int CLIENT_QUEUE_PROCESS_MAX_PARALLELISM = 10;

        /// <inheritdoc cref="LogHelper.GetLogger{TType}" />
        private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger<DbSetSyncHostSession>();

        /// <summary>
        ///     A task that completes when the client's changes are received.
        /// </summary>
        public TaskCompletionSource<object> ReceiveClientChanges { get; } = new TaskCompletionSource<object>();

        /// <inheritdoc cref="DbSetSyncHostSession" />
        public DbSetSyncHostSession(
            DbSyncHostSession session,
            TableSyncSummary clientTableSummary,
            TableSyncSummary hostTableSummary)
        {
            this.session = session;
            this.clientTableSummary = clientTableSummary;
            this.hostTableSummary = hostTableSummary;
        }

        /// <inheritdoc cref="DbSetSyncProcessor.SyncProcessorFullName" />
        public string SyncProcessorFullName => hostTableSummary.SyncProcessorFullName;

        /// <summary>
        ///     Synchronizes new and modified entities between the host and the client.
        /// </summary>
        /// <param name="cancellationToken">Propagates notification that the operations should be canceled.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task ProcessNewAndModified(CancellationToken cancellationToken)
        {
            log.Debug("Adding host changes to queue.");
            // Host changes of every change type, deletes included, are queued here only, so
            // ProcessDeletes finds host delete items only after this call.
            QueueHostChanges();

            log.Debug("Waiting for client changes to be received.");
            // Cancelling the token cancels the wait. TrySetCanceled does nothing if the source has
            // already completed, and the registration is disposed once the wait ends.
            using (cancellationToken.Register(() => ReceiveClientChanges.TrySetCanceled()))
                await ReceiveClientChanges.Task.ConfigureAwait(false);

            log.Debug("Processing client changes.");
            // Client queues go first because they remove the host items they were paired with. The
            // host queues that follow then hold only host changes with no client change for the
            // same entity.
            await ProcessClientQueue(SyncChangeType.New, cancellationToken).ConfigureAwait(false);
            await ProcessClientQueue(SyncChangeType.Modify, cancellationToken).ConfigureAwait(false);

            await ProcessHostQueue(SyncChangeType.New, cancellationToken).ConfigureAwait(false);
            await ProcessHostQueue(SyncChangeType.Modify, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        ///     Synchronizes deleted entities between the host and the client.
        /// </summary>
        /// <param name="cancellationToken">Propagates notification that the operations should be canceled.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task ProcessDeletes(CancellationToken cancellationToken)
        {
            await ProcessClientQueue(SyncChangeType.Delete, cancellationToken).ConfigureAwait(false);
            await ProcessHostQueue(SyncChangeType.Delete, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Works in rounds until a round returns fewer pairs than the batch size. Each round reads
        /// a batch of pairs, syncs and sends them, then records failures and removes the handled
        /// queue items in one save.
        /// </summary>
        private async Task ProcessClientQueue(SyncChangeType syncChangeType, CancellationToken cancellationToken)
        {
            log.Debug(m => m("Processing client queue for {0}... (syncChangeType: {1})",
                SyncProcessorFullName,
                syncChangeType));

            var clientInfo = session.Request.ClientInfo;

            bool listen = true;
            do
                using (var db = new CoreDbContext(session.AuthContext))
                {
                    var profilingLogger = ProfilingLogger.StartNew(log);
                    var clientQueueQuery = db.GetClientQueue(session.SyncOccurrenceId, SyncProcessorFullName, syncChangeType);
                    var hostQueueQuery = db.GetHostQueue(session.SyncOccurrenceId, SyncProcessorFullName, syncChangeType);

                    profilingLogger.Debug(m => m("Getting new queue item pair."));
                    // Left join on EntityKey: every client item appears once, paired with the host
                    // item for the same entity or with null. The ordering by host InsertOrder
                    // keeps host-side order, and Take limits the round to one batch.
                    var queuedPairs = clientQueueQuery
                            .LeftJoin(
                                hostQueueQuery,
                                m => m.EntityKey,
                                m => new
                                {
                                    ClientQueueItem = m.OuterItem,
                                    HostQueueItem = m.InnerItem
                                })
                            .OrderBy(m =>
                                m.HostQueueItem.InsertOrder)
                            .Take(CLIENT_QUEUE_PROCESS_MAX_PARALLELISM)
                        .ToArray();
                    // A full batch means more items may remain. For 23 items the rounds return 10,
                    // 10 and 3, and the loop stops after the third. For exactly 20, a third round
                    // returns none and saves nothing.
                    listen = queuedPairs.Length == CLIENT_QUEUE_PROCESS_MAX_PARALLELISM;

                    // Select is lazy, so ToArray below runs both lambdas pair by pair. Each local
                    // Sync finishes before the next starts, while the client round trips started
                    // by the second lambda can overlap.
                    var processSyncTasks = queuedPairs.Select(
                        queuedPair =>
                        {
                            DbSetSyncResponse response;
                            using (var eachDb = new CoreDbContext(session.AuthContext))
                            {
                                // The processor always gets exactly one client entry, and either
                                // one matching host entry or an empty collection.
                                IReadOnlyCollection<ISyncEntry> clientChanges = new[] {queuedPair.ClientQueueItem.SyncEntry};
                                IReadOnlyCollection<ISyncEntry> hostChanges = queuedPair.HostQueueItem != null
                                    ? new[] {queuedPair.HostQueueItem.SyncEntry}
                                    : Array.Empty<ISyncEntry>();

                                profilingLogger.Debug(m => m("Creating sync processor."));
                                // The processor is chosen by the name stored on the client's
                                // entry, and it works in a context of its own for this pair.
                                var syncProcessor = DbSetSyncProcessorFactory.CreateNew(
                                    eachDb,
                                    queuedPair.ClientQueueItem.SyncEntry.SyncProcessorFullName);

                                profilingLogger.Debug(m => m("Syncing pair locally."));
                                response = syncProcessor.Sync(clientInfo.ID, clientChanges, hostChanges);
                            }

                            return (queuedPair: queuedPair, response: response);
                        })
                        .Select(
                            async tuple =>
                            {
                                var response = tuple.response;

                                // Stays null when nothing was sent, so the failure check below
                                // uses a null-conditional access.
                                DbSyncHostSession.ClientResponse clientResponse = null;
                                // Only sending to the client when there are entries, to avoid unnecessary network traffic.
                                if (response.Entries.Any())
                                {
                                    profilingLogger.Debug(m => m("Sending response to client and waiting for a response."));
                                    clientResponse = await session.SendChangeToClientAndWaitForResponse(
                                            response,
                                            cancellationToken)
                                        .ConfigureAwait(false);
                                    profilingLogger.Debug(m => m("Received response from client."));
                                }

                                return (response: tuple.response, queuedPair: tuple.queuedPair, clientResponse: clientResponse);
                            })
                        .ToArray();

                    // If any pair's task throws, the exception leaves this method before the save
                    // below. None of the batch's queue items are removed, and none of its failures
                    // are stored.
                    var processSyncResults = await Task.WhenAll(processSyncTasks).ConfigureAwait(false);

                    // One context records the results of the whole batch, so they are saved
                    // together by the single SaveChanges.
                    using (var eachDb = new CoreDbContext(session.AuthContext))
                    {
                        foreach (var processSyncResult in processSyncResults)
                        {
                            var queuedPair = processSyncResult.queuedPair;
                            var clientResponse = processSyncResult.clientResponse;
                            var response = processSyncResult.response;

                            // A failure reported by the client is stamped with this occurrence's
                            // id before it is stored.
                            if (clientResponse?.SyncFailure != null)
                            {
                                clientResponse.SyncFailure.SyncOccurrenceId = session.SyncOccurrenceId;
                                eachDb.SyncFailures.Add(clientResponse.SyncFailure);
                            }

                            if (response.Failures.Any())
                            {
                                foreach (var failure in response.Failures)
                                    failure.SyncOccurrenceId = session.SyncOccurrenceId;

                                eachDb.SyncFailures.AddRange(response.Failures);
                            }

                            // The client item and its paired host item are removed whether or not
                            // the sync failed. Without this, the next round's query would return
                            // the same pairs again.
                            eachDb.SyncQueue.RemoveAll(m =>
                                m.ID == queuedPair.ClientQueueItem.ID);

                            if (queuedPair.HostQueueItem != null)
                                eachDb.SyncQueue.RemoveAll(m =>
                                    m.ID == queuedPair.HostQueueItem.ID);
                        }

                        profilingLogger.Debug(m => m("Saving changes."));
                        eachDb.SaveChanges();
                        profilingLogger.Debug(m => m("Saved changes."));
                    }
                }
            while (listen);

            log.Debug(m => m("Processed client queue for {0}. (syncChangeType: {1})",
                SyncProcessorFullName,
                syncChangeType));
        }

        /// <summary>
        /// Sends the remaining host items of one change type one at a time. The first remaining
        /// item is taken, sent alone, removed and saved, and this repeats until the query finds
        /// none. A fresh context each pass makes the previous removal visible.
        /// </summary>
        private async Task ProcessHostQueue(SyncChangeType syncChangeType, CancellationToken cancellationToken)
        {
            log.Debug(m => m("Processing host queue for {0}... (syncChangeType: {1})",
                SyncProcessorFullName,
                syncChangeType));

            var hostChangesRemain = true;
            do
                using (var db = new CoreDbContext(session.AuthContext))
                {
                    var query = db.GetHostQueue(session.SyncOccurrenceId, SyncProcessorFullName, syncChangeType);

                    var hostChange = query
                        .FirstOrDefault();
                    hostChangesRemain = hostChange != null;

                    if (hostChange != null)
                    {
                        // Loaded so that a failure reported by the client can be attached through
                        // the occurrence's Failures collection.
                        var currentSyncOccurrence = db.SyncOccurrences.First(m => m.ID == session.SyncOccurrenceId);

                        DbSetSyncResponse response = new DbSetSyncResponse()
                        {
                            Entries = new [] { hostChange.SyncEntry }
                        };

                        var clientResponse = await session.SendChangeToClientAndWaitForResponse(response, cancellationToken).ConfigureAwait(false);
                        if (clientResponse.SyncFailure != null)
                            currentSyncOccurrence.Failures.Add(clientResponse.SyncFailure);

                        // The item is removed even when the client reported a failure, so it is
                        // not sent again.
                        db.SyncQueue.Remove(hostChange);

                        db.SaveChanges();
                    }
                }
            while (hostChangesRemain);

            log.Debug(m => m("Processed host queue for {0}. (syncChangeType: {1})",
                SyncProcessorFullName,
                syncChangeType));
        }

        /// <summary>
        /// Asks the processor for the changes within the host sync window for this client. It
        /// writes them to the queue as host items in chunks of 100, each chunk saved on its own.
        /// </summary>
        private void QueueHostChanges()
        {
            var clientInfo = session.Request.ClientInfo;

            IEnumerable<ISyncEntry> hostSyncEntries;
            Type entityClrType;

            using (var db = new CoreDbContext(session.AuthContext))
            {
                var hostSyncProcessor = DbSetSyncProcessorFactory.CreateNew(db, SyncProcessorFullName);

                hostSyncEntries = hostSyncProcessor.GetChanges(clientInfo.ID, session.Response.HostSyncWindow);
                entityClrType = hostSyncProcessor.EntityClrType;

                // Used as the loop bound; each chunk is then cut from hostSyncEntries with Skip
                // and Take.
                int totalCount = hostSyncEntries.Count();
                int chunkStart = 0;
                while (chunkStart < totalCount)
                {
                    var hostQueueGroup = hostSyncEntries
                        .Skip(chunkStart)
                        .Take(100)
                        .ToArray();
                    // Equals 100 except for a shorter final chunk: 250 entries give chunks of 100,
                    // 100 and 50.
                    int groupCount = hostQueueGroup.Count();

                    var queueItems = hostQueueGroup
                        .Select((change, index) => new SyncQueueItem
                        {
                            SyncOccurrenceId = session.SyncOccurrenceId,
                            ClientOrHost = ClientOrHost.Host,
                            SyncProcessorFullName = SyncProcessorFullName,
                            ChangeType = change.ChangeType,
                            EntityKey = change.EntityKey,
                            SyncEntry = change,
                            InsertOrder = chunkStart + index
                        });

                    // Each chunk is saved in its own context. If a later chunk fails, the chunks
                    // already saved stay in the queue.
                    using (var queueDb = new CoreDbContext(session.AuthContext))
                    {
                        // The counter grows by the chunk's real size and is logged against the
                        // summary's TotalCount.
                        hostTableSummary.ProcessedCount += groupCount;
                        log.Debug(m => m("Adding {0} {1} client changes to queue... ({2}/{3})",
                            groupCount,
                            entityClrType.Name,
                            hostTableSummary.ProcessedCount,
                            hostTableSummary.TotalCount));
                        queueDb.SyncQueue.AddRange(queueItems);
                        queueDb.SaveChanges();
                        log.Debug(m => m("Added {0} {1} client changes to queue. ({2}/{3})",
                            groupCount,
                            entityClrType.Name,
                            hostTableSummary.ProcessedCount,
                            hostTableSummary.TotalCount));
                    }

                    // Moves forward by the full chunk size. After the short final chunk this
                    // passes totalCount and ends the loop.
                    chunkStart += 100;
                }
            }
        }
    }
}
