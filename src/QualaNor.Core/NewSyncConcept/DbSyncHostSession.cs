/*
 * Runs the host side of one client sync session. RunAsync validates the client, saves a Running
 * SyncOccurrence and hands back the response before the exchange starts. Run then sends the host's
 * per-table change counts and waits for the client's counts, delivered through SetClientSummary.
 * It builds a table session for each table where either side has changes, processes new and
 * modified rows in order and then deletes in reverse order, and reports each step to the client.
 * Hub calls feed the running session concurrently: EnqueueClientChanges, CompleteClientChanges and
 * OnClientResponseReceived. The final state, error and duration are written back to the
 * occurrence.
 */
using System.Collections.Concurrent;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.SignalR.HubProxies;
using QualaNor.Core.Sync;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.NewSyncConcept
{
    /// <summary>
    /// The host side of one sync session with a client (see DbSyncClientSession): it exchanges change
    /// summaries, queues both sides' changes, resolves them table by table (new and modified rows in
    /// dependency order, then deletes in reverse) and tells the client each step's completion.
    /// </summary>
    public class DbSyncHostSession
    {
        /// <summary>
        /// The client's answer to a change the host sent: the first entry of the change and the
        /// failure, if applying it failed.
        /// </summary>
        public class ClientResponse
        {
            /// <summary>
            /// The ID of the first entry of the change sent; it is the key the host waits on in
            /// pendingResponses.
            /// </summary>
            public Guid SyncEntryId { get; set; }
            public SyncFailure SyncFailure { get; set; }
        }

        private static ILogger log => LogHelper.GetLogger<DbSyncHostSession>();

        private readonly IClientProxy client;
        /// <summary>
        /// This is completed by SetClientSummary from a hub call. Because continuations run
        /// asynchronously, the session does not continue inline on that caller's thread.
        /// </summary>
        private readonly TaskCompletionSource<SyncSessionSummary> clientSummary = new(TaskCreationOptions.RunContinuationsAsynchronously);
        /// <summary>
        /// There is one wait per change sent, keyed by its first entry ID. OnClientResponseReceived
        /// removes answered ones, and Run's finally cancels any still waiting.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, TaskCompletionSource<ClientResponse>> pendingResponses = new();
        /// <summary>
        /// tableSessions and completedClientTables are read and written only under tableLock. A
        /// client's "table complete" message may arrive before Run has built the table sessions.
        /// </summary>
        private readonly Dictionary<string, DbSetSyncHostSession> tableSessions = new();
        /// <summary>
        /// This remembers completions that came before their table session existed, so Run can
        /// apply them when it builds the session.
        /// </summary>
        private readonly HashSet<string> completedClientTables = new();
        private readonly object tableLock = new();
        /// <summary>
        /// Shared by concurrent EnqueueClientChanges calls and raised with Interlocked, so every
        /// queued client item gets a distinct InsertOrder, starting at 1.
        /// </summary>
        private int clientInsertOrder;

        public DbSyncHostSession(StartSyncSessionRequest request, IClientProxy client, HubCallerContext context, IAuthContext authContext)
        {
            Request = request;
            ID = request.SessionId;
            ClientConnectionId = context.ConnectionId;
            AuthContext = authContext;
            this.client = client;
        }

        public Guid ID { get; }
        public string ClientConnectionId { get; }
        public IAuthContext AuthContext { get; }
        public StartSyncSessionRequest Request { get; }
        public StartSyncSessionResponse Response { get; private set; }
        public Guid SyncOccurrenceId { get; private set; }

        /// <summary>
        /// Checks the client can sync, records the occurrence and answers at once through response;
        /// the returned task runs the rest of the session.
        /// </summary>
        public Task RunAsync(CancellationToken cancellationToken, out StartSyncSessionResponse response)
        {
            // Taken once and used both as the occurrence's HostTimestamp and as the end of the
            // host sync window, so the two agree.
            var hostTimestamp = DateTimeOffset.UtcNow;
            using (var db = new CoreDbContext(AuthContext))
            {
                // Runs before anything is saved, so a client that cannot sync leaves no occurrence
                // behind.
                new HostSyncManager(db).CheckCanSync(new DbContextSyncRequest { ClientInfo = Request.ClientInfo });
                // The occurrence refers to the client, so a client seen for the first time is
                // registered first, as the host's other sync paths do.
                if (!db.SyncClients.Any(m => m.ID == Request.ClientInfo.ID))
                    db.SyncClients.Add(Request.ClientInfo);

                var syncOccurrence = new SyncOccurrence
                {
                    SyncState = SyncState.Running,
                    HostTimestamp = hostTimestamp,
                    ClientTimestamp = Request.ClientSyncWindow?.EndDate ?? hostTimestamp,
                    SyncClientId = Request.ClientInfo.ID
                };
                db.SyncOccurrences.Add(syncOccurrence);
                // Saving assigns the occurrence ID. EnqueueClientChanges and Run's finally both
                // need that ID through SyncOccurrenceId.
                db.SaveChanges();
                SyncOccurrenceId = syncOccurrence.ID;
            }

            Response = new StartSyncSessionResponse
            {
                SessionId = ID,
                HostSyncWindow = new DateTimeOffsetRange(Request.PreviousSyncOccurrence?.HostTimestamp, hostTimestamp)
            };
            response = Response;
            // Started with CancellationToken.None so the run always begins and always reaches its
            // finally; the caller's token is observed only inside Run.
            return Task.Run(() => Run(cancellationToken), CancellationToken.None);
        }

        private async Task Run(CancellationToken cancellationToken)
        {
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            // Faulted is the default, so a run left by the general catch is recorded as Faulted.
            SyncState state = SyncState.Faulted;
            string errorMessage = null;
            try
            {
                TableSyncSummary[] hostSummaries;
                using (var db = new CoreDbContext(AuthContext))
                {
                    // Each processor counts its changes for this client within the host window;
                    // these counts are sent to the client as the host summary.
                    hostSummaries = new HostSyncManager(db).Processors
                        .Select(processor => processor.CountChanges(Request.ClientInfo.ID, Response.HostSyncWindow))
                        .ToArray();
                }

                await client.SendAsync(nameof(DbSyncClient.HOST_SUMMARY_RECEIVED), new SyncSessionSummary { SessionId = ID, TableSummaries = hostSummaries }, cancellationToken).ConfigureAwait(false);
                SyncSessionSummary clientSummaryReceived;
                // Cancellation also ends the wait for a client summary that never arrives.
                using (cancellationToken.Register(() => clientSummary.TrySetCanceled()))
                    clientSummaryReceived = await clientSummary.Task.ConfigureAwait(false);

                // The same filter as the client's, so both sides walk the same tables.
                DbSetSyncHostSession[] tables;
                lock (tableLock)
                {
                    // First throws when the client's summary lacks a processor the host has, which
                    // faults the session. A table is skipped only when both sides count zero; for
                    // example, host 0 and client 3 keeps it.
                    tables = hostSummaries
                        .Select(host => (Host: host, Client: clientSummaryReceived.TableSummaries.First(m => m.SyncProcessorFullName == host.SyncProcessorFullName)))
                        .Where(m => m.Client.TotalCount != 0 || m.Host.TotalCount != 0)
                        .Select(m => new DbSetSyncHostSession(this, m.Client, m.Host))
                        .ToArray();
                    foreach (var table in tables)
                    {
                        tableSessions[table.SyncProcessorFullName] = table;
                        // The client finished this table before the session existed, so it is
                        // released here.
                        if (completedClientTables.Contains(table.SyncProcessorFullName))
                            table.ReceiveClientChanges.TrySetResult(null);
                    }
                }

                foreach (var table in tables)
                {
                    // Tables are handled one at a time, and each step's completion is sent only
                    // after that table's step finishes.
                    await table.ProcessNewAndModified(cancellationToken).ConfigureAwait(false);
                    await SendStepCompletion(table.SyncProcessorFullName, SyncStep.NewAndModified, cancellationToken).ConfigureAwait(false);
                }

                // Deletes walk the tables in the reverse of the order used for new and modified
                // rows.
                foreach (var table in tables.Reverse())
                {
                    await table.ProcessDeletes(cancellationToken).ConfigureAwait(false);
                    await SendStepCompletion(table.SyncProcessorFullName, SyncStep.Deleted, cancellationToken).ConfigureAwait(false);
                }

                state = SyncState.RanToCompletion;
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // Reached only when this session's token was cancelled; any other
                // OperationCanceledException falls to the general catch and counts as Faulted.
                state = SyncState.Cancelled;
            }
            catch (Exception ex)
            {
                errorMessage = ex.GetDisplayMessage();
                log.Error(m => m("The sync session {0} with client {1} failed.", ID, Request.ClientInfo?.ID), ex);
                try
                {
                    // Sent with CancellationToken.None, and a failure to send is only logged, so
                    // it cannot hide the original error.
                    await client.SendAsync(nameof(DbSyncClient.SYNC_ERROR_RECEIVED), new ApiResponse { Successful = false, Message = errorMessage }, CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception sendException)
                {
                    log.Warn(m => m("Could not tell the client about the failed sync session {0}.", ID), sendException);
                }
            }
            finally
            {
                // Cancelling every outstanding wait stops SendChangeToClientAndWaitForResponse
                // callers from hanging once the session ends.
                foreach (var pending in pendingResponses.Values)
                    pending.TrySetCanceled();

                using var db = new CoreDbContext(AuthContext);
                // The occurrence is reloaded in a new context because the one that created it was
                // disposed in RunAsync.
                var syncOccurrence = db.SyncOccurrences.FirstOrDefault(m => m.ID == SyncOccurrenceId);
                if (syncOccurrence != null)
                {
                    syncOccurrence.SyncState = state;
                    syncOccurrence.ErrorMessage = errorMessage;
                    // The duration covers the whole run, including the waits for the client.
                    syncOccurrence.Duration = stopwatch.Elapsed;
                    db.SaveChanges();
                }
            }
        }

        private Task SendStepCompletion(string syncProcessorFullName, SyncStep syncStep, CancellationToken cancellationToken)
            => client.SendAsync(nameof(DbSyncClient.HOST_TO_CLIENT_COMPLETION),
                new SyncStepCompletionArgs { SyncProcessorFullName = syncProcessorFullName, SyncStep = syncStep }, cancellationToken);

        /// <summary>
        /// Queues changes the client sent, in the order they came.
        /// </summary>
        public void EnqueueClientChanges(ISyncEntry[] clientSyncEntries)
        {
            using var db = new CoreDbContext(AuthContext);
            // Each entry becomes a client-side queue item of this occurrence, so the order in
            // which the client sent its changes holds across calls.
            db.SyncQueue.AddRange(clientSyncEntries.Select(entry => new SyncQueueItem
            {
                SyncOccurrenceId = SyncOccurrenceId,
                ClientOrHost = ClientOrHost.Client,
                SyncProcessorFullName = entry.SyncProcessorFullName,
                ChangeType = entry.ChangeType,
                EntityKey = entry.EntityKey,
                SyncEntry = entry,
                InsertOrder = Interlocked.Increment(ref clientInsertOrder)
            }));
            db.SaveChanges();
        }

        /// <summary>
        /// The client has sent all its changes of one table.
        /// </summary>
        public void CompleteClientChanges(DbSetTransmissionCompleteMessage message)
        {
            lock (tableLock)
            {
                // Recorded even when no session exists yet for the table; Run checks this set when
                // it builds the sessions.
                completedClientTables.Add(message.SyncProcessorFullName);
                if (tableSessions.TryGetValue(message.SyncProcessorFullName, out var table))
                    table.ReceiveClientChanges.TrySetResult(null);
            }
        }

        /// <summary>
        /// Only the first summary counts, because later TrySetResult calls do nothing.
        /// </summary>
        public void SetClientSummary(SyncSessionSummary summary) => clientSummary.TrySetResult(summary);

        public void OnClientResponseReceived(ClientResponse response)
        {
            // A response whose ID is unknown, already answered or already cancelled is ignored.
            if (pendingResponses.TryRemove(response.SyncEntryId, out var pending))
                pending.TrySetResult(response);
        }

        /// <summary>
        /// Sends a change to the client and waits until the client has applied it.
        /// </summary>
        public async Task<ClientResponse> SendChangeToClientAndWaitForResponse(DbSetSyncResponse response, CancellationToken cancellationToken)
        {
            // The first entry's ID keys the wait, so the response must hold at least one entry, or
            // First throws.
            var syncEntryId = response.Entries.First().ID;
            // GetOrAdd makes two sends with the same first entry ID share one wait and one answer.
            var pending = pendingResponses.GetOrAdd(syncEntryId, _ => new TaskCompletionSource<ClientResponse>(TaskCreationOptions.RunContinuationsAsynchronously));
            // Registered before sending, so cancellation during the send or during the wait ends
            // the returned task as cancelled.
            using (cancellationToken.Register(() => pending.TrySetCanceled()))
            {
                await client.SendAsync(nameof(DbSyncClient.HOST_TO_CLIENT_UPDATE_RECEIVED), response, cancellationToken).ConfigureAwait(false);
                return await pending.Task.ConfigureAwait(false);
            }
        }
    }
}
