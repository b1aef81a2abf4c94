/*
 * Listens on one port for a TCP endpoint and feeds each accepted connection to RootHandler in its
 * own DI scope. StartListening opens the listener on all addresses and starts a background accept
 * loop. Each client is handled on its own task: it is authenticated as the endpoint, its stream is
 * wrapped for the endpoint, optionally passed through a logging interceptor, then processed.
 * Dispose cancels the one shared token, which ends the accept loop and closes every open client.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.Endpoints;
using QualaNor.Core.Endpoints.Logging;
using QualaNor.Core.Handlers;
using Sylenix.Logging;

namespace QualaNor.Mvc;

/// <summary>
/// Accepts TCP connections on the port of a TCP endpoint. Each connection is read as the endpoint
/// (decrypted where the endpoint says so) and its data goes to the endpoint's provider through
/// RootHandler until the sender closes it.
/// </summary>
public sealed class TcpEndpointListener : IDisposable
{
    private static ILogger log => LogHelper.GetLogger<TcpEndpointListener>();

    private readonly IServiceScopeFactory serviceScopeFactory;
    private readonly TcpEndpoint tcpEndpoint;
    /// <summary>
    /// Shared by the accept loop and every connection; cancelling it ends both.
    /// </summary>
    private readonly CancellationTokenSource cts = new();
    private TcpListener listener;
    private Task acceptTask;

    public TcpEndpointListener(IServiceScopeFactory serviceScopeFactory, TcpEndpoint tcpEndpoint)
    {
        this.serviceScopeFactory = serviceScopeFactory;
        this.tcpEndpoint = tcpEndpoint;
    }

    /// <summary>
    /// Throws when the port cannot be opened; connections are then accepted in the background.
    /// </summary>
    public void StartListening(int port)
    {
        listener = new TcpListener(IPAddress.Any, port);
        listener.Start();
        acceptTask = Task.Run(() => AcceptConnections(cts.Token));
    }

    /// <summary>
    /// Stops accepting and closes the open connections.
    /// </summary>
    public void Dispose()
    {
        // The token is cancelled before Stop so that the accept failure Stop causes is taken as
        // shutdown, not logged as an error.
        cts.Cancel();
        listener?.Stop();
        try
        {
            // Waits only for the accept loop; connection tasks are not awaited and end when the
            // token disposes their clients.
            acceptTask?.GetAwaiter().GetResult();
        }
        catch (OperationCanceledException)
        {
        }
        // Disposed last, because the accept loop reads the token until it returns.
        cts.Dispose();
    }

    private async Task AcceptConnections(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            TcpClient client;
            try
            {
                client = await listener.AcceptTcpClientAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception) when (cancellationToken.IsCancellationRequested)
            {
                // Any accept failure after cancellation counts as a normal shutdown.
                return;
            }
            catch (Exception ex)
            {
                log.Error(m => m("Unable to accept a connection on TCP endpoint {0}.", tcpEndpoint.ID), ex);
                // Other accept failures are logged and the loop keeps accepting.
                continue;
            }

            // CancellationToken.None makes the task always start, so ReadConnection's using still
            // disposes the client even if shutdown has already begun.
            _ = Task.Run(() => ReadConnection(client, cancellationToken), CancellationToken.None);
        }
    }

    private async Task ReadConnection(TcpClient client, CancellationToken cancellationToken)
    {
        // Registering Dispose makes a pending read fail on cancellation; the first catch then
        // swallows that failure.
        using (client)
        using (cancellationToken.Register(client.Dispose))
        {
            try
            {
                using IServiceScope scope = serviceScopeFactory.CreateScope();
                // Each connection gets its own scope, logged in as the endpoint with sessions
                // disabled.
                await scope.Authenticate(tcpEndpoint, new LoginOptions { IsSessionEnabled = false }).ConfigureAwait(false);

                var rootHandler = scope.ServiceProvider.GetRequiredService<RootHandler>();
                var stream = TcpEndpointStreamFactory.GetStreamForEndpoint(client.GetStream(), tcpEndpoint);
                if (tcpEndpoint.IsLoggingEnabled)
                {
                    IConfiguration config = scope.ServiceProvider.GetService<IConfiguration>();
                    // The remote address is an empty string when unknown; the interceptor is
                    // disposed only after Process returns.
                    using var streamInterceptor = new EndpointStreamInterceptor(stream, config, client.Client.RemoteEndPoint?.ToString() ?? "", tcpEndpoint);
                    await rootHandler.Process(streamInterceptor.OutputStream, tcpEndpoint, scope.ServiceProvider,
                        tcpEndpoint.ProviderName, tcpEndpoint.SensorType, tcpEndpoint.SerialNo, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await rootHandler.Process(stream, tcpEndpoint, scope.ServiceProvider,
                        tcpEndpoint.ProviderName, tcpEndpoint.SensorType, tcpEndpoint.SerialNo, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception) when (cancellationToken.IsCancellationRequested)
            {
            }
            catch (Exception ex)
            {
                // Any other failure is logged with the endpoint's ID and port, and the client is
                // then closed.
                log.Error(m => m("Error reading data on TCP endpoint {0} (port {1}).", tcpEndpoint.ID, tcpEndpoint.Port), ex);
            }
        }
    }
}
