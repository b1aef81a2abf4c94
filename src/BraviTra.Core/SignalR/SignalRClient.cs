/*
 * Abstract base for a SignalR hub client. The constructor builds the HubConnection with cookie
 * auth, request headers, certificate checks against a configured thumbprint and fixed timeouts,
 * then starts connecting on a background task. Before each fresh start, EnsureConnection probes a
 * plain WebSocket status endpoint and picks WebSockets or Server-Sent Events for the transport.
 * Both Invoke overloads go through EnsureConnection, which serializes starts behind an async lock
 * and waits on a private state-change event. That event is raised from the Closed, Reconnecting
 * and Reconnected callbacks and after a successful start. Dispose cancels the shared token source,
 * unhooks events, disposes subclass handlers and stops the connection without awaiting it.
 */
using Sylenix;
using Sylenix.CS.Models;
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Globalization;
using System.Net.Http;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using WebSocketSharp;
using QualaNor.Client.Shared.Helpers;
using Xamarin.Forms;

namespace BraviTra.Core.SignalR
{
    /// <summary>
    /// Subclasses add the disposables of their hub registrations to handlers so that Dispose can
    /// release them, and use the protected connection and cts directly.
    /// </summary>
    public abstract class SignalRClient : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Upper bound for one StartAsync attempt in ConnectInternal; when it expires the attempt
        /// is cancelled and logged as a timeout rather than thrown.
        /// </summary>
        private readonly static TimeSpan CONNECTION_TIMEOUT = SIGNALR_SERVER_TIMEOUT.Add(TimeSpan.FromSeconds(30));
        /// <summary>
        /// If the client hears nothing from the server for this long, the HubConnection closes,
        /// which raises Closed and wakes any waiters.
        /// </summary>
        private readonly static TimeSpan SIGNALR_SERVER_TIMEOUT = TimeSpan.FromSeconds(60);
        private readonly static TimeSpan SIGNALR_HANDSHAKE_TIMEOUT = TimeSpan.FromSeconds(30);
        /// <summary>
        /// The client sends pings this often, well inside the server's own timeout window.
        /// </summary>
        private readonly static TimeSpan SIGNALR_KEEPALIVE_INTERVAL = TimeSpan.FromSeconds(15);
        /// <summary>
        /// Cap on the WebSocket probe; when it expires the probe reports false and the connection
        /// falls back to Server-Sent Events.
        /// </summary>
        private readonly static TimeSpan VERIFY_WEBSOCKETS_TIMEOUT = TimeSpan.FromSeconds(5);

        private static ILogger logInstance;
        /// <summary>
        /// The logger is created on first use and cached in logInstance.
        /// </summary>
        private static ILogger log => logInstance ?? (logInstance = LogHelper.GetLogger<SignalRClient>());

        /// <summary>
        /// Shared by every operation: Dispose cancels it, and EnsureConnection, ConnectInternal,
        /// WaitForConnectionStateChange and the WebSocket probe all link to it so they stop once
        /// the client is disposed.
        /// </summary>
        protected readonly CancellationTokenSource cts;
        /// <summary>
        /// Makes sure the cancel-and-dispose of cts runs only on the first Dispose call.
        /// </summary>
        private readonly ActionMutex disposeMutex = new ActionMutex();
        /// <summary>
        /// Serializes connection starts, so concurrent EnsureConnection callers never call
        /// StartAsync twice on the same connection.
        /// </summary>
        private readonly AsyncLock startConnectionLock;
        /// <summary>
        /// Passed to HttpHelper for the HTTP handler, the hub WebSocket and the probe socket, so
        /// all three apply the same certificate rule.
        /// </summary>
        private readonly string allowCertificateWithThumbprint;

        /// <summary>
        /// The options object captured from the WithUrl callback. EnsureConnection sets its
        /// Transports before each start and dereferences it, so it must already be set whenever a
        /// connection is started.
        /// </summary>
        private HttpConnectionOptions connectionOptions;
        /// <summary>
        /// Private signal with no payload; handlers read connection.State themselves to decide
        /// whether the state they wait for has been reached.
        /// </summary>
        private event EventHandler connectionStateChanged;

        protected readonly HubConnection connection;
        protected readonly Uri serverUri;
        protected readonly List<IDisposable> handlers;

        public string HubName { get; }
        public string ConnectionId => connection.ConnectionId;

        /// <summary>
        /// A null authState skips the cookie, header and certificate setup in WithUrl.
        /// configureHubConnection replaces the default Newtonsoft protocol setup rather than adding
        /// to it.
        /// </summary>
        protected SignalRClient(Uri serverUri, string hubName, string authState, string allowCertificateWithThumbprint, Func<HubConnectionBuilder, HubConnectionBuilder> configureHubConnection = null)
        {
            log.Debug(m => m("{0}: A new instance of the SignalR client is being constructed.", hubName));

            this.serverUri = serverUri;
            this.HubName = hubName;
            this.cts = new CancellationTokenSource();
            this.handlers = new List<IDisposable>();
            this.startConnectionLock = new AsyncLock();
            this.allowCertificateWithThumbprint = allowCertificateWithThumbprint;
            
            var builder = new HubConnectionBuilder();

            // The builder returned by the delegate is used from here on, so a delegate that
            // returns a new builder is honoured.
            if (configureHubConnection != null)
                builder = configureHubConnection.Invoke(builder);
            else
                builder.AddNewtonsoftJsonProtocol(options => options.PayloadSerializerSettings.Error = (sender, args) => log.Warn(m => m("{0}: There was an error serializing/deserializing the payload. {1}", HubName, args.ErrorContext.Error?.Message)));
            
            var conn = builder
                .WithUrl(serverUri.AbsoluteUri + hubName, options =>
                {
                    if (authState != null)
                    {
                        // Installs the thumbprint-aware server certificate callback on the handler
                        // used for negotiate and the HTTP-based transports; handlers of any other
                        // type are returned unchanged.
                        options.HttpMessageHandlerFactory = (message) =>
                        {
                            if (message is HttpClientHandler clientHandler)
                            {
                                clientHandler.ServerCertificateCustomValidationCallback = HttpHelper.ServerCertificateCustomValidationCallback(allowCertificateWithThumbprint);
                            }
                            return message;
                        };
                        // The WebSocket options type is probed by reflection for a
                        // RemoteCertificateValidationCallback property, public or not. If it is
                        // absent, only a warning is logged and default certificate validation
                        // applies. UWP is skipped entirely.
                        options.WebSocketConfiguration = (wsc) =>
                        {
                            if (Device.RuntimePlatform != Device.UWP)
                            {
                                var prop = wsc.GetType().GetProperty("RemoteCertificateValidationCallback", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                                if (prop != null)
                                {
                                    RemoteCertificateValidationCallback cert = (sender,
                                            certificate,
                                            chain,
                                            policyErrors) => HttpHelper.Validate(certificate, policyErrors, allowCertificateWithThumbprint);
                                    prop.SetValue(wsc, cert);
                                }
                                else
                                {
                                    log.Warn(m => m("Unable to set RemoteCertificateValidationCallback on SignalRClient. This may cause WebSocket issues."));
                                }
                            }
                        };
                        // authState is applied as cookie header text for serverUri, so it is sent
                        // with every request the connection makes to that host.
                        options.Cookies.SetCookies(serverUri, authState);
                        options.Headers.Add("Accept-Language", CultureInfo.CurrentUICulture.Name);
                        // Local offset in minutes, formatted with the invariant culture: UTC+2
                        // gives "120", UTC+5:30 gives "330", UTC-5 gives "-300". The value is
                        // fixed when the options are configured, not per request.
                        options.Headers.Add("TimezoneOffset", DateTimeOffset.Now.Offset.TotalMinutes.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    }

                    this.connectionOptions = options;
                })
                .ConfigureLogging(logging =>
                {
                    // Drops the default providers so the connection's internal logging goes only
                    // to Serilog.
                    logging.ClearProviders();
                    Serilog.SerilogLoggingBuilderExtensions.AddSerilog(logging);
                })
                .Build();
            
            conn.HandshakeTimeout = SIGNALR_HANDSHAKE_TIMEOUT;
            conn.ServerTimeout = SIGNALR_SERVER_TIMEOUT;
            conn.KeepAliveInterval = SIGNALR_KEEPALIVE_INTERVAL;

            this.connection = conn;

            // These subscriptions feed connectionStateChanged so that WaitForConnectionStateChange
            // wakes up. Dispose removes exactly these four.
            connectionStateChanged += SignalRClient_connectionStateChanged;
            connection.Closed += Connection_Closed;
            connection.Reconnecting += Connection_Reconnecting;
            connection.Reconnected += Connection_Reconnected;

            // The first connection attempt runs in the background, so the constructor returns
            // without waiting. Callers needing a live connection go through EnsureConnection,
            // which waits on the same lock. Failures here are only logged.
            _ = Task.Run(async () =>
            {
                try
                {
                    await EnsureConnection().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    log.Error(m => m("{0}: An error occurred when establishing the SignalR connection.", HubName), ex);
                }
            });
        }

        /// <summary>
        /// Only the cancellation is guarded against repeated calls; unsubscribing, disposing
        /// handlers and stopping run again on every call.
        /// </summary>
        public virtual void Dispose()
        {
            log.Debug(m => m("{0}: Disposing SignalR connection...", HubName));

            this.disposeMutex.InvokeOnce(() =>
            {
                // Cancelling before the stop makes in-flight starts, probes and waits end through
                // their cancellation paths instead of hanging.
                cts.Cancel();
                cts.Dispose();
            });

            connectionStateChanged -= SignalRClient_connectionStateChanged;
            connection.Closed -= Connection_Closed;
            connection.Reconnecting -= Connection_Reconnecting;
            connection.Reconnected -= Connection_Reconnected;

            foreach (var handler in this.handlers)
                handler.Dispose();

            // Not awaited, so Dispose returns before the connection has stopped.
            StopConnectionAsync();
        }

        /// <summary>
        /// If EnsureConnection reports no connection, the method returns without invoking anything
        /// and without throwing.
        /// </summary>
        public async Task Invoke(string method, params object[] args)
        {
            if (await EnsureConnection().ConfigureAwait(false))
            {
                var stopwatch = Stopwatch.StartNew();
                var logLevel = method == "KeepAlive" ? Microsoft.Extensions.Logging.LogLevel.Trace : Microsoft.Extensions.Logging.LogLevel.Debug; // Do not log as debug to avoid keepalive spam on server with this log setting enabled
                log.Log(logLevel, m => m("{0}: Invoking '{1}' SignalR method... (arguments: {2})", HubName, method, JsonConvert.SerializeObject(args)));
                try
                {
                    // The array is spread into the fixed-arity InvokeAsync overloads so each
                    // element reaches the server as its own argument. Passing the array itself
                    // would send it as one argument.
                    switch (args.Length)
                    {
                        case 0:
                            await connection.InvokeAsync(method).ConfigureAwait(false);
                            break;
                        case 1:
                            await connection.InvokeAsync(method, args[0]).ConfigureAwait(false);
                            break;
                        case 2:
                            await connection.InvokeAsync(method, args[0], args[1]).ConfigureAwait(false);
                            break;
                        case 3:
                            await connection.InvokeAsync(method, args[0], args[1], args[2]).ConfigureAwait(false);
                            break;
                        case 4:
                            await connection.InvokeAsync(method, args[0], args[1], args[2], args[3]).ConfigureAwait(false);
                            break;
                        case 5:
                            await connection.InvokeAsync(method, args[0], args[1], args[2], args[3], args[4]).ConfigureAwait(false);
                            break;
                        case 6:
                            await connection.InvokeAsync(method, args[0], args[1], args[2], args[3], args[4], args[5]).ConfigureAwait(false);
                            break;
                        case 7:
                            await connection.InvokeAsync(method, args[0], args[1], args[2], args[3], args[4], args[5], args[6]).ConfigureAwait(false);
                            break;
                        case 8:
                            await connection.InvokeAsync(method, args[0], args[1], args[2], args[3], args[4], args[5], args[6], args[7]).ConfigureAwait(false);
                            break;
                        case 9:
                            await connection.InvokeAsync(method, args[0], args[1], args[2], args[3], args[4], args[5], args[6], args[7], args[8]).ConfigureAwait(false);
                            break;
                        case 10:
                            await connection.InvokeAsync(method, args[0], args[1], args[2], args[3], args[4], args[5], args[6], args[7], args[8], args[9]).ConfigureAwait(false);
                            break;
                        default:
                            // This throw is inside the try, so callers receive it wrapped in the
                            // InvalidOperationException below, not as a NotSupportedException.
                            throw new NotSupportedException("Invoking SignalR methods with more than 10 parameters is not supported.");
                    }
                }
                catch (Exception ex)
                {
                    // Every failure is wrapped, including cancellation and connection loss, so
                    // callers catch InvalidOperationException and look at InnerException for the
                    // cause.
                    throw new InvalidOperationException($"An error occurred on the server when handling the invoked '{method}' method.", ex);
                }
                // Logged only after a successful call, with the time measured from just before the
                // invoke.
                log.Log(logLevel, m => m("{0}: Invoked '{1}' SignalR method. ({2:N2}ms)", HubName, method, stopwatch.Elapsed.TotalMilliseconds));
            }
        }

        /// <summary>
        /// Returns default(T) both when no connection could be made and when the server returns a
        /// default value, so callers cannot tell these cases apart from the result.
        /// </summary>
        public async Task<T> Invoke<T>(string method, params object[] args)
        {
            var result = default(T);
            
            if (await EnsureConnection().ConfigureAwait(false))
            {
                var stopwatch = Stopwatch.StartNew();
                log.Debug(m => m("{0}: Invoking '{1}' SignalR method... (arguments: {2})", HubName, method, JsonConvert.SerializeObject(args)));
                try
                {
                    // Same argument spreading and ten-argument limit as the untyped Invoke; the
                    // typed call is always logged at Debug, including KeepAlive.
                    switch (args.Length)
                    {
                        case 0:
                            result = await connection.InvokeAsync<T>(method).ConfigureAwait(false);
                            break;
                        case 1:
                            result = await connection.InvokeAsync<T>(method, args[0]).ConfigureAwait(false);
                            break;
                        case 2:
                            result = await connection.InvokeAsync<T>(method, args[0], args[1]).ConfigureAwait(false);
                            break;
                        case 3:
                            result = await connection.InvokeAsync<T>(method, args[0], args[1], args[2]).ConfigureAwait(false);
                            break;
                        case 4:
                            result = await connection.InvokeAsync<T>(method, args[0], args[1], args[2], args[3]).ConfigureAwait(false);
                            break;
                        case 5:
                            result = await connection.InvokeAsync<T>(method, args[0], args[1], args[2], args[3], args[4]).ConfigureAwait(false);
                            break;
                        case 6:
                            result = await connection.InvokeAsync<T>(method, args[0], args[1], args[2], args[3], args[4], args[5]).ConfigureAwait(false);
                            break;
                        case 7:
                            result = await connection.InvokeAsync<T>(method, args[0], args[1], args[2], args[3], args[4], args[5], args[6]).ConfigureAwait(false);
                            break;
                        case 8:
                            result = await connection.InvokeAsync<T>(method, args[0], args[1], args[2], args[3], args[4], args[5], args[6], args[7]).ConfigureAwait(false);
                            break;
                        case 9:
                            result = await connection.InvokeAsync<T>(method, args[0], args[1], args[2], args[3], args[4], args[5], args[6], args[7], args[8]).ConfigureAwait(false);
                            break;
                        case 10:
                            result = await connection.InvokeAsync<T>(method, args[0], args[1], args[2], args[3], args[4], args[5], args[6], args[7], args[8], args[9]).ConfigureAwait(false);
                            break;
                        default:
                            throw new NotSupportedException("Invoking SignalR return methods with more than 10 parameters is not supported.");
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"An error occurred on the server when handling the invoked '{method}' method.", ex);
                }
                log.Debug(m => m("{0}: Invoked '{1}' SignalR method. ({2:N2}ms)", HubName, method, stopwatch.Elapsed.TotalMilliseconds));
            }

            return result;
        }
        
        /// <summary>
        /// Double-checked: the cheap state test outside the lock avoids locking when already
        /// connected, and the state is tested again inside the lock. The result is true only if the
        /// connection is Connected and the client has not been disposed.
        /// </summary>
        public async Task<bool> EnsureConnection(CancellationToken token = default)
        {
            if (connection.State != HubConnectionState.Connected && !cts.IsCancellationRequested)
            {
                using (await startConnectionLock.LockAsync(token).ConfigureAwait(false))
                {
                    // Only a Disconnected connection can be started. Connecting, Reconnecting, or
                    // a Connected state reached while this caller waited for the lock, goes to
                    // WaitForConnect, which returns at once for Connected.
                    if (connection.State == HubConnectionState.Disconnected)
                    {
                        var webSocketSupported = await VerifyWebsocketConnection(token).ConfigureAwait(false);
                        // The transport is chosen again on every fresh start, so a network that
                        // gains or loses WebSocket support switches transport on the next
                        // reconnect from Disconnected.
                        connectionOptions.Transports = webSocketSupported ? HttpTransportType.WebSockets : HttpTransportType.ServerSentEvents;
                        // ConnectInternal logs and swallows its failures, so a failed start shows
                        // up here only as a non-Connected state in the return value.
                        await ConnectInternal(token).ConfigureAwait(false);
                    }
                    else
                    {
                        await WaitForConnect(token).ConfigureAwait(false);
                    }
                }
            }

            return connection.State == HubConnectionState.Connected && !cts.IsCancellationRequested;
        }

        public async Task WaitForDisconnect(CancellationToken token = default)
        {
            log.Debug(m => m("{0}: Waiting for SignalR disconnect from '{1}'...", HubName, serverUri));
            var stopwatch = Stopwatch.StartNew();
            // Any state other than Connected ends the wait, including Reconnecting.
            await WaitForConnectionStateChange(() => connection.State != HubConnectionState.Connected, token).ConfigureAwait(false);
            log.Debug(m => m("{0}: Finished waiting for SignalR disconnect from '{1}' after {2:N2}ms. (connectionState: {3})", HubName, serverUri, stopwatch.Elapsed.TotalMilliseconds, connection.State));
        }

        public async Task WaitForConnect(CancellationToken token = default)
        {
            log.Debug(m => m("{0}: Waiting for SignalR connection to '{1}'...", HubName, serverUri));
            var stopwatch = Stopwatch.StartNew();
            // Waits for either outcome of a start or reconnect; Disconnected counts too, so a
            // failed reconnect does not leave the caller waiting.
            await WaitForConnectionStateChange(() => connection.State == HubConnectionState.Connected
                || connection.State == HubConnectionState.Disconnected, token).ConfigureAwait(false);
            log.Debug(m => m("{0}: Finished waiting for SignalR connection to '{1}' after {2:N2}ms. (connectionState: {3})", HubName, serverUri, stopwatch.Elapsed.TotalMilliseconds, connection.State));
        }

        /// <summary>
        /// Ends normally when desiredState becomes true, or when the caller's token or cts cancels.
        /// Cancellation is swallowed, so callers must re-read connection.State afterwards.
        /// </summary>
        private async Task WaitForConnectionStateChange(Func<bool> desiredState, CancellationToken token)
        {
            // Continuations run asynchronously so the code that raises connectionStateChanged is
            // not blocked by a waiter resuming inline.
            var tcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);

            EventHandler handler = (sender, args) =>
            {
                if (desiredState())
                    tcs.TrySetResult(null);
            };

            try
            {
                // Subscribing before the first check means a change between the check and the
                // subscription cannot be missed; either the check or the handler completes the
                // task.
                connectionStateChanged += handler;

                if (desiredState())
                    tcs.TrySetResult(null);
                
                // Register runs the callback at once if a token is already cancelled, so an
                // already cancelled wait returns immediately.
                using (token.Register(() => tcs.TrySetCanceled()))
                using (cts.Token.Register(() => tcs.TrySetCanceled()))
                    await tcs.Task.ConfigureAwait(false);
            }
            catch (TaskCanceledException)
            {
                return;
            }
            finally
            {
                // Always unsubscribed, whether the wait completed or was cancelled, so handlers do
                // not pile up on the event.
                connectionStateChanged -= handler;
            }
        }

        private async Task ConnectInternal(CancellationToken token = default)
        {
            using (var timeoutCts = new CancellationTokenSource(CONNECTION_TIMEOUT))
            {
                try
                {
                    log.Debug(m => m("{0}: Starting a SignalR connection to '{1}' using {2}... (connectionState: {3})", HubName, serverUri, connectionOptions.Transports, connection.State));
                    var stopwatch = Stopwatch.StartNew();

                    // Any of the three sources cancels the start: the timeout, Dispose via cts, or
                    // the caller's token.
                    using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, cts.Token, token))
                        await connection.StartAsync(linkedCts.Token).ConfigureAwait(false);

                    log.Debug(m => m("{0}: Started a SignalR connection to '{1}' using {2} in {3:N2}ms. (connectionState: {4})", HubName, serverUri, connectionOptions.Transports, stopwatch.Elapsed.TotalMilliseconds, connection.State));
                    // Raised only on success. A failed start leaves the state Disconnected and
                    // relies on the caller re-reading the state.
                    connectionStateChanged?.Invoke(this, EventArgs.Empty);
                }
                catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested)
                {
                    log.Warn(m => m("{0}: Timed out connecting to '{1}' after {2}. (connectionState: {3})", HubName, serverUri, CONNECTION_TIMEOUT.ToFriendlyString(), connection.State));
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    log.Warn(m => m("{0}: Cancelled connecting to '{1}'. (connectionState: {2})", HubName, serverUri, connection.State));
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested)
                {
                    log.Warn(m => m("{0}: Cancelled connecting to '{1}' because the SignalR client is disposed. (connectionState: {2})", HubName, serverUri, connection.State));
                }
                catch (Exception ex)
                {
                    // Other failures, such as negotiate or handshake errors, are logged and not
                    // rethrown.
                    log.Error(m => m("{0}: An error occurred when starting a SignalR connection to '{1}'. (connectionState: {2})", HubName, serverUri, connection.State), ex);
                }
            }
        }

        /// <summary>
        /// The three connection callbacks only forward to connectionStateChanged; they return
        /// completed tasks because the HubConnection events expect a Task.
        /// </summary>
        private Task Connection_Closed(Exception arg)
        {
            connectionStateChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        private Task Connection_Reconnecting(Exception arg)
        {
            connectionStateChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        private Task Connection_Reconnected(string arg)
        {
            connectionStateChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        private void SignalRClient_connectionStateChanged(object sender, EventArgs e)
        {
            log.Debug(m => m("{0}: SignalR connection state changed to {1}.", HubName, connection.State));
        }

        private async Task<bool> VerifyWebsocketConnection(CancellationToken token)
        {
            var success = false;
            var scheme = serverUri.Scheme == Uri.UriSchemeHttps ? "wss" : "ws";
            var webSocketUri = new Uri($"{scheme}://{serverUri.Authority}/ws/status");
            log.Debug(m => m("{0}: Verifying whether or not web sockets are supported on '{1}' by attempting to connect to '{2}'...", HubName, serverUri, webSocketUri));
            using (var timeoutCts = new CancellationTokenSource(VERIFY_WEBSOCKETS_TIMEOUT))
            {
                try
                {
                    using (var webSocket = new WebSocket(webSocketUri.ToString()))
                    {
                        // Secure probe sockets use the same thumbprint rule as the hub connection,
                        // so a server the hub accepts is not rejected by the probe.
                        if (webSocket.IsSecure)
                        {
                            RemoteCertificateValidationCallback cert = (sender,
                              certificate,
                              chain,
                              sslPolicyErrors) => HttpHelper.Validate(certificate, sslPolicyErrors, allowCertificateWithThumbprint);
                            webSocket.SslConfiguration.ServerCertificateValidationCallback = cert;
                        }

                        var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                        
                        // Any of the caller's token, disposal or the probe timeout cancels tcs,
                        // which makes the await below throw into the OperationCanceledException
                        // filters.
                        using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, token, timeoutCts.Token))
                        using (linkedCts.Token.Register(() => tcs.TrySetCanceled()))
                        {
                            EventHandler onOpen = (object sender, EventArgs e) =>
                            {
                                tcs.TrySetResult(true);
                            };
                            try
                            {
                                webSocket.OnOpen += onOpen;
                                var stopwatch = Stopwatch.StartNew();
                                // If OnOpen never fires, the await below ends only when one of the
                                // linked tokens cancels, at the latest after
                                // VERIFY_WEBSOCKETS_TIMEOUT.
                                webSocket.Connect();
                                success = await tcs.Task.ConfigureAwait(false);
                                var connectionTime = stopwatch.Elapsed;
                                if (success)
                                {
                                    log.Debug(m => m("{0}: VerifyWebsocketConnection - Success. Web sockets are supported on this platform and network. (serverUri: {1}, {2:N2}ms)", HubName, serverUri, connectionTime.TotalMilliseconds));
                                }
                                else
                                {
                                    log.Warn(m => m("{0}: VerifyWebsocketConnection - Fail. Web sockets are not supported on this platform/network. (serverUri: {1}, {2:N2}ms)", HubName, serverUri, connectionTime.TotalMilliseconds));
                                }
                            }
                            finally
                            {
                                // Unsubscribed before the using block disposes the socket, so a
                                // late OnOpen cannot complete tcs afterwards.
                                webSocket.OnOpen -= onOpen;
                            }
                        }
                    }
                }
                catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested)
                {
                    log.Warn(m => m("{0}: Timed out verifying whether or not '{1}' supports web sockets after {2}. It is assumed that web sockets are not supported.",
                        HubName, serverUri, VERIFY_WEBSOCKETS_TIMEOUT.ToFriendlyString()));
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    log.Warn(m => m("{0}: Cancelled verifying whether or not '{1}' supports web sockets. It is assumed that web sockets are not supported.",
                        HubName, serverUri));
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested)
                {
                    log.Warn(m => m("{0}: Cancelled verifying whether or not '{1}' supports web sockets because the SignalR client is disposed. It is assumed that web sockets are not supported.",
                        HubName, serverUri));
                }
                catch (WebSocketException ex)
                {
                    // Socket-level failures are expected on networks that block WebSockets, so
                    // they are logged as warnings and leave success false.
                    log.Warn(m => m("{0}: Unable to make socket connection to server {1}. It is assumed that web sockets are not supported. Error: {2}",
                        HubName, serverUri, ex.Message));
                }
                catch (Exception ex)
                {
                    log.Error(m => m("{0}: Unable to connect to server {1} to verify web socket connection. Web sockets may not be supported on this platform.",
                        HubName, serverUri), ex);
                }
            }

            return success;
        }

        /// <summary>
        /// Runs without being awaited, from Dispose. StopAsync gets one second; if it throws or is
        /// cancelled, DisposeAsync is skipped and the error is only logged.
        /// </summary>
        private async void StopConnectionAsync()
        {
            try
            {
                using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(1)))
                {
                    await connection.StopAsync(timeout.Token).ConfigureAwait(false);
                    await connection.DisposeAsync().ConfigureAwait(false);
                }
                log.Debug(m => m("{0}: Disposed SignalR connection.", HubName));
            }
            catch (Exception ex)
            {
                log.Error(m => m("{0}: An error occurred when disposing the SignalR connection.", HubName), ex);
            }
        }
    }
}
