/*
 * Hosts the server side of database synchronization sessions. StartSyncSession builds a
 * DbSyncHostSession, registers it under its ID in a static dictionary, starts it, and returns the
 * response produced by RunAsync. A continuation drops the session once its run task ends. Later
 * client calls find the session and forward client changes, the end of transmission, the client
 * summary and change responses to it. Every call is wrapped by ApiResponseBuilder.Create, which
 * produces the ApiResponse result.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Mvc.Builders;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Core.Authentication;
using QualaNor.Core.SignalR.Hubs.Abstractions;
using QualaNor.Core.SignalR.HubProxies;
using QualaNor.Core.Sync;

namespace QualaNor.Core.SignalR.Hubs
{
    /// <summary>
    /// Responsible for performing database synchronization communications.
    /// </summary>
    public class DbSyncHub : SignalRHub, IDbSyncHostSession
    {
        private readonly IServiceProvider serviceProvider;

        public DbSyncHub(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Static because hubs are created per invocation. Each entry lives from StartSyncSession
        /// until its RunAsync task finishes.
        /// </summary>
        private static readonly IDictionary<Guid, DbSyncHostSession> activeSyncSessions = new ThreadSafeDictionary<Guid, DbSyncHostSession>();

        public ApiResponse<StartSyncSessionResponse> StartSyncSession(StartSyncSessionRequest request) =>
            ApiResponseBuilder.Create(() =>
            {
                var authContext = AuthContext.GetAuthContext(this.serviceProvider, Context.User);
                var syncSession = new DbSyncHostSession(request, this.Client, Context, authContext);

                // TryAdd returns false when the ID is already registered, and the start then
                // fails.
                if (!activeSyncSessions.TryAdd(syncSession.ID, syncSession))
                    throw new Exception("Could not add sync session to active sync sessions.");

                // Using the connection's abort token ends the session when the client's connection
                // drops.
                var cancellationToken = Context.ConnectionAborted;
                syncSession
                    .RunAsync(cancellationToken, out var response)
                    .ContinueWith(task =>
                    {
                        // ContinueWith runs whether the task completed, faulted or was cancelled,
                        // so the session is always removed.
                        activeSyncSessions.Remove(syncSession.ID);
                    });

                return response;
            });


        public ApiResponse TransmitChanges(Guid syncSessionId, ISyncEntry[] clientSyncEntries) =>
            ApiResponseBuilder.Create(() =>
            {
                var syncSession = this.GetConnectionSession(syncSessionId);
                syncSession.EnqueueClientChanges(clientSyncEntries);
            });

        public ApiResponse FinishedSendingClientChanges(DbSetTransmissionCompleteMessage message) =>
            ApiResponseBuilder.Create(() =>
            {
                var syncSession = this.GetConnectionSession(message.SyncSessionId);
                syncSession.CompleteClientChanges(message);
            });

        public ApiResponse ClientSummary(SyncSessionSummary clientSummary) =>
            ApiResponseBuilder.Create(() =>
            {
                var syncSession = this.GetConnectionSession(clientSummary.SessionId);
                syncSession.SetClientSummary(clientSummary);
            });

        public ApiResponse SendChangeResponse(DbSyncHostSession.ClientResponse clientResponse) =>
            ApiResponseBuilder.Create(() =>
            {
                // Unlike the other calls, this finds the session by the caller's connection, not
                // by session ID. First throws when the connection has no session. If the
                // connection has several sessions, whichever is enumerated first is used.
                var syncSession = activeSyncSessions.Values.First(m => m.ClientConnectionId == Context.ConnectionId);
                syncSession.OnClientResponseReceived(clientResponse);
            });

        private DbSyncHostSession GetConnectionSession(Guid syncSessionId)
        {
            // The session must exist and belong to the calling connection. Either failure gives
            // the same KeyNotFoundException, so another connection's session ID looks missing.
            if (!activeSyncSessions.TryGetValue(syncSessionId, out var syncSession) || syncSession.ClientConnectionId != Context.ConnectionId)
                throw new KeyNotFoundException($"Sync session '{syncSessionId}' was not found.");
            return syncSession;
        }
    }
}
