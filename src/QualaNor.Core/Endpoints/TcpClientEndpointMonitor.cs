/*
 * Runs a background loop that keeps a TCP connection open to one endpoint's host and port,
 * reconnecting after it ends or fails. StartAsync creates the cancellation source and runs
 * StartConnecting on the thread pool; Dispose cancels and waits for it. The state moves from
 * Starting to Started once connected. It becomes Stopped when the read returns or is cancelled,
 * and Faulted on any other error, which waits RETRY_TIMEOUT before the next try.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using Sylenix;
using Sylenix.Logging;
using Microsoft.Extensions.Configuration;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.Endpoints.Logging;

namespace QualaNor.Core.Endpoints
{
    public sealed partial class TcpClientEndpointMonitor : IDisposable
    {
        /// <summary>
        /// Pause after a failed connect or read before trying again.
        /// </summary>
        private static readonly TimeSpan RETRY_TIMEOUT = TimeSpan.FromSeconds(10);
        /// <summary>
        /// 30 seconds, 30000 ms, applied to the client after it connects.
        /// </summary>
        private static readonly int SEND_TIMEOUT = (int)TimeSpan.FromSeconds(30).TotalMilliseconds;
        /// <summary>
        /// 10 minutes, 600000 ms, applied to the client after it connects.
        /// </summary>
        private static readonly int RECEIVE_TIMEOUT = (int)TimeSpan.FromMinutes(10).TotalMilliseconds;
        
        private CancellationTokenSource? cts;
        private Task? backgroundTask;
        private readonly IServiceScopeFactory serviceScopeFactory;
        private readonly TcpClientEndpoint endpoint;
        private static ILogger log => LogHelper.GetLogger<TcpClientEndpointMonitor>();

        public TcpClientEndpointMonitor(IServiceScopeFactory serviceScopeFactory, TcpClientEndpoint endpoint)
        {
            this.endpoint = endpoint;
            this.serviceScopeFactory = serviceScopeFactory;
        }

        public void Dispose()
        {
            cts?.Cancel();
            // Blocks until the loop has ended; does nothing if StartAsync was never called.
            backgroundTask?.GetAwaiter().GetResult();
        }

        public void StartAsync()
        {
            #pragma warning disable CA2000
            var source = new CancellationTokenSource();
            #pragma warning restore CA2000
            cts = source;
            backgroundTask = Task.Run(async () =>
            {
                try
                {
                    // The task owns and disposes the source, so CA2000 is suppressed where it is
                    // created.
                    using var cancellationTokenSource = source;
                    try
                    {
                        await StartConnecting(cancellationTokenSource.Token).ConfigureAwait(false);
                    }
                    finally
                    {
                        // Cleared before the source is disposed, so a later Dispose skips Cancel.
                        cts = null;
                    }
                }
                catch (Exception er)
                {
                    // top level catch statement handles all unhandled exceptions
                    log.Error(m => m("An error occurred when listening to TCP client endpoint '{0}:{1}'. (endpointId: {2})", endpoint.Host,
                      endpoint.Port, endpoint.ID), er);
                }
            });
        }

        /// <summary>
        /// Each pass uses a new TcpClient; a normal return from StartReadingDataFromServer
        /// reconnects at once without a delay.
        /// </summary>
        private async Task StartConnecting(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    endpoint.State = EndpointState.Starting;
                    using (var tcpClient = new TcpClient())
                    {
                        // ConnectAsync is given no token, so disposing the client on cancel is
                        // what stops a connect or read in progress.
                        using (cancellationToken.Register(() => tcpClient.Dispose()))
                        {
                            await tcpClient.ConnectAsync(endpoint.Host, endpoint.Port).ConfigureAwait(false);
                            tcpClient.ReceiveTimeout = RECEIVE_TIMEOUT;
                            tcpClient.SendTimeout = SEND_TIMEOUT;

                            endpoint.State = EndpointState.Started;
                            await StartReadingDataFromServer(tcpClient, cancellationToken).ConfigureAwait(false);
                        }
                    }
                    endpoint.State = EndpointState.Stopped;
                }
                catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                {
                    // Only a cancel of this loop's token is treated as a clean stop; other
                    // exceptions fall to the next catch.
                    log.Debug(m => m("Listening to TCP client endpoint '{0}:{1}' has been cancelled. (endpointId: {2})", endpoint.Host,
                      endpoint.Port, endpoint.ID), exception: null);
                    endpoint.State = EndpointState.Stopped;
                }
                catch (Exception er)
                {
                    endpoint.State = EndpointState.Faulted;
                    log.Warn(m => m("Unable to connect TCP client endpoint '{0}:{1}'. {2}. Will retry again in {3}. (endpointId: {4})", endpoint.Host,
                      endpoint.Port, er.Message, RETRY_TIMEOUT.ToFriendlyString(), endpoint.ID), exception: null);
                    // A cancel during this delay throws out of the loop to the catch in
                    // StartAsync.
                    await Task.Delay(RETRY_TIMEOUT, cancellationToken).ConfigureAwait(false);
                }
            }
        }
    }
}
