/*
 * Reads the local changes for a sync source and client window from the processor and sends them to
 * the server through the client in batches of up to 100. It then tells the server that this
 * processor has finished sending for the session. Each batch is awaited before the next one is
 * sent, so batches go out in order.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Sync;
using QualaNor.Core.Sync.Extensions;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.SignalR.HubProxies;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.NewSyncConcept
{
    public class ClientChangeSender
    {
        const int BATCH_SIZE = 100;

        private readonly DbSetSyncProcessor clientSyncProcessor;
        private readonly DbSyncClient client;

        private static ILogger log => LogHelper.GetLogger<ClientChangeSender>();

        /// <summary>
        /// Sends changes from client (local) to server (remote)
        /// </summary>
        public ClientChangeSender(DbSetSyncProcessor clientSyncProcessor, DbSyncClient client)
        {
            this.clientSyncProcessor = clientSyncProcessor;
            this.client = client;
        }

        public async Task Run(Guid? syncSourceId, StartSyncSessionRequest startSyncSessionRequest, CancellationToken cancellationToken)
        {
            var changes = clientSyncProcessor.GetChanges(
                syncSourceId,
                startSyncSessionRequest.ClientSyncWindow);

            // Chunk splits the sequence into arrays of at most BATCH_SIZE items, so 250 changes
            // become batches of 100, 100 and 50. With no changes the loop is skipped, but the
            // completion message below is still sent.
            foreach (var syncEntries in changes.Chunk(BATCH_SIZE))
            {
                // Checked once per batch, so ToDebugString is only computed when trace output is
                // on.
                if (log.IsEnabled(LogLevel.Trace))
                {
                    foreach (var entry in syncEntries)
                    {
                        log.Trace(m => m("Sending client change - {0}", entry.ToDebugString()));
                    }
                }

                await client.TransmitChanges(
                   startSyncSessionRequest.SessionId,
                    syncEntries,
                    cancellationToken
                ).ConfigureAwait(false);
            }

            var message = new DbSetTransmissionCompleteMessage
            {
                SyncSessionId = startSyncSessionRequest.SessionId,
                SyncProcessorFullName = clientSyncProcessor.FullName
            };

            // Reached only after every batch has been awaited. A failed transmit throws before
            // this point, so completion is not reported for a partial send.
            await client.FinishedSendingClientChanges(
                message,
                cancellationToken
            ).ConfigureAwait(false);
        }
    }
}
