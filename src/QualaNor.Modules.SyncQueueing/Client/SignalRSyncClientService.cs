/*
 * Acts as the client side of sync over a SignalR HubConnection that it is given. Each method calls
 * one named hub method on the server through the same connection and returns that call's task.
 * None of the methods starts, stops or reconnects the connection.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using QualaNor.Modules.SyncQueueing.Host;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client
{
    public class SignalRSyncClientService : ISignalRSyncClientService
    {
        private readonly HubConnection connection;

        public SignalRSyncClientService(HubConnection connection)
        {
            this.connection = connection;
        }

        public HubConnection Connection => this.connection;

        /// <summary>
        /// InvokeAsync completes only after the server's ReceiveClientChanges has finished, not
        /// merely once the message is sent.
        /// </summary>
        public Task SendChanges(IReadOnlyCollection<SyncChangePayload> clientChanges, CancellationToken cancellationToken)
            => connection.InvokeAsync("ReceiveClientChanges", clientChanges, cancellationToken);

        public Task SendClientStatistics(ClientStatistics clientStatistics, CancellationToken cancellationToken)
            => connection.InvokeAsync("ReceiveClientStatistics", clientStatistics, cancellationToken);

        /// <summary>
        /// The take value goes to the hub's GetNextChange as its only argument besides the token.
        /// </summary>
        public Task<IReadOnlyCollection<HostSyncChangePayload>> GetHostChange(int take, CancellationToken cancellationToken)
            => connection.InvokeAsync<IReadOnlyCollection<HostSyncChangePayload>>(
                "GetNextChange",
                take,
                cancellationToken);

        public Task AcknowledgeChange(ChangeAcknowledgement changeAcknowledgement, CancellationToken cancellationToken)
            => connection.InvokeAsync(
                "AcknowledgeChange",
                changeAcknowledgement,
                cancellationToken);
    }
}
