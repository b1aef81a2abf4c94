/*
 * Manages a client connection to the SignalR hub named after THub at the server URI, pinning the
 * server certificate to a given thumbprint when an auth state is supplied. The constructor builds
 * the connection, captures its HTTP options, sets the timeouts and hooks the connection's
 * lifecycle events so that each change raises ConnectionStateChanged. Callers use EnsureConnection
 * to get a usable connection. Under a lock, it either probes a web socket status endpoint to
 * choose WebSockets or LongPolling and then starts the connection, or waits for an ongoing connect
 * or reconnect to settle. DisposeAsync stops the connection, detaches the handlers and disposes
 * it.
 */
using Sylenix;
using Sylenix.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Classes.Logging;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Core.Json;
using Sylenix.CS.Universal.Classes.Async;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Serialization;
using QualaNor.Client.Shared.Helpers;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net.Http;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.NewSyncConcept;

public class HubConnectionManager<THub> : System.IAsyncDisposable where THub : Microsoft.AspNetCore.SignalR.Hub
{
    /// <summary>
    /// Expression-bodied, so LogHelper.GetLogger is called again on every access rather than once
    /// per type.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<HubConnectionManager<THub>>();

    private const string NORMAL_CLOSURE_STATUS_DESCRIPTION = "Normal client initiated closure";
    private static readonly TimeSpan SIGNALR_SERVER_TIMEOUT = TimeSpan.FromSeconds(60);
    /// <summary>
    /// 60 s server timeout plus 30 s gives a 90 s limit for one StartAsync attempt in
    /// ConnectInternal.
    /// </summary>
    private static readonly TimeSpan CONNECTION_TIMEOUT = SIGNALR_SERVER_TIMEOUT.Add(TimeSpan.FromSeconds(30));
    private static readonly TimeSpan SIGNALR_HANDSHAKE_TIMEOUT = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan SIGNALR_KEEPALIVE_INTERVAL = TimeSpan.FromSeconds(15);
    /// <summary>
    /// Caps the web socket probe in VerifyWebsocketConnection, so a network that stalls web sockets
    /// only costs 5 s before the code falls back to LongPolling.
    /// </summary>
    private static readonly TimeSpan VERIFY_WEBSOCKETS_TIMEOUT = TimeSpan.FromSeconds(5);

    public string HubName { get; } = typeof(THub).Name;
    /// <summary>
    /// Captured by the WithUrl callback. EnsureConnection overwrites its Transports before each
    /// start, and ConnectInternal logs that value.
    /// </summary>
    protected HttpConnectionOptions? connectionOptions;
    /// <summary>
    /// Serialises EnsureConnection so that only one caller probes and starts the connection at a
    /// time.
    /// </summary>
    private readonly AsyncLock startConnectionLock = new AsyncLock();

    /// <summary>
    /// Raised after a successful start and on the connection's Closed, Reconnecting and Reconnected
    /// events. WaitForConnectionStateChange listens to it to detect when the state settles.
    /// </summary>
    public event EventHandler? ConnectionStateChanged;

    public string SyncHostCertificateThumbprint { get; }
    public Uri ServerUri { get; }
    public HubConnection Connection { get; }

    public HubConnectionManager(Uri serverUri, string certificateThumbprint, string? authState)
    {
        SyncHostCertificateThumbprint = certificateThumbprint;
        ServerUri = serverUri;

        var builder = new HubConnectionBuilder()
            .AddNewtonsoftJsonProtocol(options =>
            {
                options.PayloadSerializerSettings.ConfigureDefaultSerializerSettings();
                // The handler only logs a warning. It does not set ErrorContext.Handled, so
                // Newtonsoft still treats the error as unhandled.
                options.PayloadSerializerSettings.Error = (sender, args) =>
                {
                    log.Warn(m =>
                    m("{0}: There was an error serializing/deserializing the payload. {1}",
                        HubName, args.ErrorContext.Error?.Message));
                };
            })
            .WithUrl(ServerUri.AbsoluteUri + HubName,
                    (options) =>
                    {
                        // Pinning, cookies and headers all depend on an auth state being present.
                        if (authState != null)
                        {
                            options.HttpMessageHandlerFactory = message =>
                            {
                                // Only an HttpClientHandler can take the thumbprint check. Any
                                // other handler type is returned unchanged.
                                if (message is HttpClientHandler clientHandler)
                                {
                                    clientHandler.ServerCertificateCustomValidationCallback
                                        = HttpHelper.ServerCertificateCustomValidationCallback(SyncHostCertificateThumbprint);
                                }

                                return message;
                            };
                            // The web socket transport uses a separate TLS callback, so the same
                            // thumbprint check is applied here as well.
                            options.WebSocketConfiguration = wsc =>
                            {
                                wsc.RemoteCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) =>
                                    HttpHelper.Validate(certificate, sslPolicyErrors, SyncHostCertificateThumbprint);
                            };
                            // The auth state is parsed as a cookie header and scoped to ServerUri,
                            // so it is sent with every hub request to that server.
                            options.Cookies.SetCookies(ServerUri, authState);
                            options.Headers.Add("Accept-Language", CultureInfo.CurrentUICulture.Name);
                            // The local UTC offset in whole minutes, formatted with the invariant
                            // culture: UTC+2 gives "120" and UTC-5 gives "-300".
                            options.Headers.Add("TimezoneOffset", DateTimeOffset.Now.Offset.TotalMinutes.ToString(CultureInfo.InvariantCulture.NumberFormat));
                        }

                        // The options are captured even when authState is null, because
                        // EnsureConnection always writes Transports on them.
                        connectionOptions = options;
                    })
            .ConfigureLogging(logging =>
            {
                // Replaces the default providers so that SignalR's internal logging goes through
                // LogHelper.
                logging.ClearProviders();
                logging.AddProvider(new LogHelperLoggerProvider());
            })
            .WithAutomaticReconnect();

        Connection = builder.Build();

        // See: https://learn.microsoft.com/en-us/aspnet/core/signalr/configuration
        Connection.HandshakeTimeout = SIGNALR_HANDSHAKE_TIMEOUT;
        // The server timeout is also the base for CONNECTION_TIMEOUT.
        Connection.ServerTimeout = SIGNALR_SERVER_TIMEOUT;
        Connection.KeepAliveInterval = SIGNALR_KEEPALIVE_INTERVAL; // 15s is default beware Azure cuts at 230s (see https://learn.microsoft.com/en-us/aspnet/core/signalr/configuration)

        // The state-change event logs itself, so every raise also produces a debug line.
        ConnectionStateChanged += SignalRClient_ConnectionStateChanged;
        Connection.Closed += Connection_Closed;
        Connection.Reconnecting += Connection_Reconnecting;
        Connection.Reconnected += Connection_Reconnected;
    }

    /// <summary>
    /// The connection is stopped while the handlers are still attached, so the resulting Closed
    /// event still raises ConnectionStateChanged before the handlers are detached and the
    /// connection is disposed.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        log.Debug(m => m("{0}: Disposing connection manager...", HubName));
        await Connection.StopAsync().ConfigureAwait(false);

        ConnectionStateChanged -= SignalRClient_ConnectionStateChanged;
        Connection.Closed -= Connection_Closed;
        Connection.Reconnecting -= Connection_Reconnecting;
        Connection.Reconnected -= Connection_Reconnected;
        await Connection.DisposeAsync().ConfigureAwait(false);

        log.Debug(m => m("{0}: Disposed connection manager.", HubName));
    }

    /// <summary>
    /// Returns true only if the connection ends up Connected and the token was not cancelled. Start
    /// failures are logged inside ConnectInternal, so callers only see false.
    /// </summary>
    public async Task<bool> EnsureConnection(CancellationToken token)
    {
        // Unlocked fast path: an already connected hub or a cancelled token skips the lock
        // entirely.
        if (Connection.State != HubConnectionState.Connected && !token.IsCancellationRequested)
        {
            using (await startConnectionLock.LockAsync(token).ConfigureAwait(false))
            {
                // Re-checked under the lock, because another caller may have started connecting
                // while this one waited.
                if (Connection.State == HubConnectionState.Disconnected)
                {
                    bool webSocketsSupported = await VerifyWebsocketConnection(token).ConfigureAwait(false);
                    // A failed or timed-out probe selects LongPolling for this start attempt.
                    connectionOptions.Transports = webSocketsSupported ? HttpTransportType.WebSockets : HttpTransportType.LongPolling;
                    await ConnectInternal(token).ConfigureAwait(false);
                }
                else
                {
                    // Covers Connecting and Reconnecting; it waits for Connected, Disconnected or
                    // cancellation, with no timeout of its own.
                    await WaitForConnect(token).ConfigureAwait(false);
                }
            }
        }

        // The state is read again because the start or wait above may have failed or been
        // cancelled.
        return Connection.State == HubConnectionState.Connected && !token.IsCancellationRequested;
    }

    /// <summary>
    /// Checks whether web sockets can be used by connecting to the server's web socket status endpoint.
    /// </summary>
    private async Task<bool> VerifyWebsocketConnection(CancellationToken token)
    {
        // Every path that does not reach the receive check leaves this false.
        bool success = false;

        var webSocketScheme = ServerUri.Scheme == Uri.UriSchemeHttps ? Uri.UriSchemeWss : Uri.UriSchemeWs;

        // Only Authority is used, so any path on ServerUri is dropped from the probe URL.
        var webSocketUri = new Uri($"{webSocketScheme}://{ServerUri.Authority}/ws/status");

        log.Debug(m =>
            m("{0}: Verifying whether or not web sockets are supported on '{1}' by attempting to connect to '{2}'...",
                HubName, ServerUri, webSocketUri));

        // Linked with the caller's token below, so either the 5 s timeout or caller cancellation
        // aborts the probe.
        using (var timeoutCts = new CancellationTokenSource(VERIFY_WEBSOCKETS_TIMEOUT))
        {
            try
            {
                using (var webSocket = new ClientWebSocket())
                {
                    var wso = webSocket.Options;
                    // The probe uses the same thumbprint check as the hub connection, regardless
                    // of authState.
                    wso.RemoteCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) =>
                        HttpHelper.Validate(certificate, sslPolicyErrors, SyncHostCertificateThumbprint);
                    webSocket.Options.SetRequestHeader("Accept-Language", CultureInfo.CurrentUICulture.Name);

                    var sw = Stopwatch.StartNew();

                    using (var linked = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutCts.Token))
                    {
                        await webSocket.ConnectAsync(webSocketUri, linked.Token).ConfigureAwait(false);

                        // Only the first frame is read, into at most 255 bytes.
                        var segment = new ArraySegment<byte>(new byte[255]);

                        var result = await webSocket.ReceiveAsync(segment, linked.Token).ConfigureAwait(false);

                        // The probe counts as a success only if that first frame carried exactly 2
                        // bytes.
                        success = result.Count == 2;

                        // Closes the socket within the same linked token, so a close that hangs
                        // still counts against the 5 s timeout.
                        await webSocket.CloseAsync(
                                WebSocketCloseStatus.NormalClosure,
                                NORMAL_CLOSURE_STATUS_DESCRIPTION,
                                linked.Token)
                            .ConfigureAwait(false);
                    }

                    // The measured time covers connect, receive and close.
                    var connectionTime = sw.Elapsed;

                    if (success)
                    {
                        log.Debug(m =>
                        m("{0}: VerifyWebsocketConnection - Success. Web sockets are supported on this platform and network. (serverUri: {1}, {2:N2}ms)",
                            HubName, ServerUri, connectionTime.TotalMilliseconds));
                    }
                    else
                    {
                        log.Warn(m =>
                        m("{0}: VerifyWebsocketConnection - Fail. Web sockets are not supported on this platform/network. (serverUri: {1}, {2:N2}ms)",
                            HubName, ServerUri, connectionTime.TotalMilliseconds));
                    }
                }
            }
            catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested)
            {
                // The timeout filter is checked first, so if both the timeout and the caller's
                // token fire, this is reported as a timeout.
                log.Warn(m =>
                    m("{0}: Timed out verifying whether or not '{1}' supports web sockets after {2}. It is assumed that web sockets are not supported.",
                        HubName, ServerUri, VERIFY_WEBSOCKETS_TIMEOUT.ToFriendlyString()));
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                log.Warn(m =>
                    m("{0}: Cancelled verifying whether or not '{1}' supports web sockets. It is assumed that web sockets are not supported.",
                        HubName, ServerUri));
            }
            catch (WebSocketException e)
            {
                log.Warn(m =>
                    m("{0}: Unable to make socket connection to server {1}. It is assumed that web sockets are not supported. Error: {2}",
                        HubName, ServerUri, e.Message));
            }
            catch (Exception e)
            {
                // Any other failure, including TLS validation errors, is logged as an error and
                // leaves success false.
                log.Error(m =>
                    m("{0}: Unable to connect to server {1} to verify web socket connection. Web sockets may not be supported on this platform.",
                        HubName, ServerUri), e);
            }
        }

        return success;
    }

    /// <summary>
    /// Used when another caller or automatic reconnect is already connecting. It returns once the
    /// state is Connected or Disconnected, or the token is cancelled.
    /// </summary>
    private async Task WaitForConnect(CancellationToken token = default)
    {
        log.Debug(m => m("{0}: Waiting for SignalR connection to '{1}'...", HubName, ServerUri));

        var sw = Stopwatch.StartNew();

        await WaitForConnectionStateChange(() => Connection.State == HubConnectionState.Connected
            || Connection.State == HubConnectionState.Disconnected, token).ConfigureAwait(false);

        log.Debug(m =>
            m("{0}: Finished waiting for SignalR connection to '{1}' after {2:N2}ms. (connectionState: {3})",
                HubName, ServerUri, sw.Elapsed.TotalMilliseconds, Connection.State));
    }

    /// <summary>
    /// Completes when desiredState is true at the start or after any ConnectionStateChanged raise.
    /// Cancellation ends the wait quietly, so callers must read the state themselves.
    /// </summary>
    private async Task WaitForConnectionStateChange(Func<bool> desiredState, CancellationToken token)
    {
        var tcs = new TaskCompletionSource<object>();

        void handler(object? sender, EventArgs args)
        {
            if (desiredState())
            {
                tcs.TrySetResult(null);
            }
        }

        try
        {
            // The handler is subscribed before the first check, so a change that happens between
            // the check and the subscription is not missed.
            ConnectionStateChanged += handler;

            if (desiredState())
            {
                tcs.TrySetResult(null);
            }

            // Cancelling makes the await throw TaskCanceledException, which the empty catch
            // swallows.
            using (token.Register(() => tcs.TrySetCanceled()))
            {
                await tcs.Task.ConfigureAwait(false);
            }
        }
        catch (TaskCanceledException)
        {
        }
        finally
        {
            // Always detached, so repeated waits do not pile up handlers on the event.
            ConnectionStateChanged -= handler;
        }
    }

    /// <summary>
    /// Starts the connection with the currently chosen transport. A timeout, cancellation or error
    /// is logged and swallowed, never rethrown, so EnsureConnection reads Connection.State
    /// afterwards.
    /// </summary>
    private async Task ConnectInternal(CancellationToken token)
    {
        // The 90 s limit is linked with the caller's token, so whichever fires first cancels
        // StartAsync.
        using (var timeoutCts = new CancellationTokenSource(CONNECTION_TIMEOUT))
        {
            try
            {
                log.Debug(m =>
                    m("{0}: Starting a SignalR connection to '{1}' using {2}... (connectionState: {3})",
                        HubName, ServerUri, connectionOptions.Transports, Connection.State));

                var sw = Stopwatch.StartNew();

                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, token))
                {
                    await Connection.StartAsync(linkedCts.Token).ConfigureAwait(false);
                }

                log.Debug(m =>
                    m("{0}: Started a SignalR connection to '{1}' using {2} in {3:N2}ms. (connectionState: {4})",
                        HubName, ServerUri, connectionOptions.Transports, sw.Elapsed.TotalMilliseconds,
                        Connection.State));

                // Raised only after a successful start, which wakes any waiters in
                // WaitForConnectionStateChange.
                ConnectionStateChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested)
            {
                log.Warn(m =>
                    m("{0}: Timed out connecting to '{1}' after {2}. (connectionState: {3})",
                        HubName, ServerUri, CONNECTION_TIMEOUT.ToFriendlyString(), Connection.State));
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                log.Warn(m =>
                    m("{0}: Cancelled connecting to '{1}'. (connectionState: {2})",
                        HubName, ServerUri, Connection.State));
            }
            catch (Exception e)
            {
                log.Error(m =>
                    m("{0}: An error occurred when starting a SignalR connection to '{1}'. (connectionState: {2})",
                        HubName, ServerUri, Connection.State), e);
            }
        }
    }

    /// <summary>
    /// These three handlers forward the connection's lifecycle events into ConnectionStateChanged
    /// so that waiters re-check the state.
    /// </summary>
    private Task Connection_Closed(Exception? arg)
    {
        ConnectionStateChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    private Task Connection_Reconnecting(Exception? arg)
    {
        ConnectionStateChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    private Task Connection_Reconnected(string? arg)
    {
        ConnectionStateChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Subscribed to this class's own event, so every state change is logged at debug level with
    /// the current state.
    /// </summary>
    private void SignalRClient_ConnectionStateChanged(object? sender, EventArgs e)
    {
        log.Debug(m => m("{0}: SignalR connection state changed to {1}.", HubName, Connection.State));
    }
}
