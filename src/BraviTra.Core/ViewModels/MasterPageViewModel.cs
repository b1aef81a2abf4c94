/*
 * Keeps a connection to the server alive, owns the server client and the child view models, and
 * keeps telemetry forwarding in step with the connection. The constructor subscribes to settings
 * and app-state changes, builds the client and the children, hooks changes to the telemetry
 * receiver and to ServerStatus, and then starts MaintainServerConnection in the background. That
 * loop is what drives ServerStatus. Each status change runs OnServerStatusChanging, which replaces
 * the settings and sync clients, applies the licence's limits and restarts forwarding. Forwarding
 * runs only while connected with the setting enabled, and it is checked again when the setting,
 * the receiver or the status changes. Dispose removes the subscriptions and cancels the loop.
 */
using BraviTra.Core.Services;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.Net;
using BraviTra.Core.SignalR;
using BraviTra.Reader;
using BraviTra.Telemetry;
using Sylenix.CS.EventArguments;
using Sylenix.CS.Models;
using Sylenix.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraviTra.Core.ViewModels
{
    public class MasterPageViewModel : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Ends the background connection loop; it is cancelled in Dispose.
        /// </summary>
        protected readonly CancellationTokenSource cts;
        /// <summary>
        /// How long the loop waits between attempts when it is not retrying at once.
        /// </summary>
        private static readonly TimeSpan SERVER_POLL_INTERVAL = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Window, measured from the start of the loop, in which HTTP failures against a
        /// self-hosted server count as start-up delay and are retried at once without reporting an
        /// error.
        /// </summary>
        private static readonly TimeSpan SELF_HOSTED_SERVER_STARTUP_GRACE_PERIOD = TimeSpan.FromSeconds(60);
        private readonly UpdaterService updaterService;
        private ServerStatus serverStatus;
        private bool isDemoModeSupported;
        private SettingsClient settingsClient;
        private SyncStatusClient syncStatusClient;
        private bool isUpdateAvailable;
        /// <summary>
        /// Fetches the logger again on every access instead of caching it.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<MasterPageViewModel>();

        public MasterPageViewModel()
        {
            cts = new CancellationTokenSource();
            updaterService = ServiceLocator.ServiceProvider.GetService<UpdaterService>();

            Settings.Instance.PropertyChanged += Settings_PropertyChanged;
            Settings_PropertyChanged(null, null);

            AppState.Instance.PropertyChanged += AppState_PropertyChanged;
            // Called once with null arguments so the telemetry check below also runs at start-up,
            // not only on later changes.
            AppState_PropertyChanged(null, null);

            // Built from the stored server URI and thumbprint before the child view models, which
            // receive this instance and may reach the client through it.
            Client = new QualaNorClient(AppState.Instance.ServerUri, AppState.Instance.ServerThumbprint);

            DeviceSelector = ServiceLocator.ServiceProvider.GetService<Ports.ComPortDeviceSelector>();
            RemovableStorageWatcher = ServiceLocator.ServiceProvider.GetService<Services.Storage.RemovableStorageWatcher>();
            ReinsertedEpdCacheService = ServiceLocator.ServiceProvider.GetService<Services.EpdCaching.ReinsertedEpdCacheService>();

            IssueReturnViewModel = new IssueReturnViewModel(this);
            TeamViewModel = new TeamViewModel(this);
            ProximityViewModel = new ProximityViewModel(this);
            ExportViewModel = new ExportViewModel(this);

            DeviceSelector.AttachPropertyChanging<Ports.ComPortDeviceSelector>(m => m.TelemetryWrapper, OnTelemetryReceiverChanging);
            // Runs the handler once with the current wrapper as NewValue and no OldValue, so a
            // receiver that was already selected can start forwarding.
            OnTelemetryReceiverChanging(DeviceSelector, new Sylenix.CS.EventArguments.PropertyChangingEventArgs(nameof(DeviceSelector.TelemetryWrapper)) { NewValue = DeviceSelector.TelemetryWrapper });

            // Every ServerStatus assignment, including those made by the background loop, reaches
            // OnServerStatusChanging with the old and new values.
            AttachPropertyChanging<MasterPageViewModel>(m => m.ServerStatus, OnServerStatusChanging);

            // The access token is read once here, so every reconnect attempt reuses the token that
            // was present at construction.
            Task.Run(async () =>
            {
                await MaintainServerConnection(AppState.Instance.AccessToken, cts.Token);
            });
        }

        /// <summary>
        /// Reacts only to the forwarding flag, and only while connected with a receiver present.
        /// When not connected, forwarding is left for OnServerStatusChanging to start once the
        /// status becomes Connected.
        /// </summary>
        private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e?.PropertyName == nameof(Settings.IsTelemetryForwardingEnabled))
            {
                log.Debug(m => m(
                    "The IsTelemetryForwardingEnabled setting has changed. (telemetryReceiver: {0}, serverStatus: {1}, isTelemetryForwardingEnabled: {2})",
                    DeviceSelector.TelemetryWrapper?.TelemetryReceiver.Port.DisplayName, ServerStatus, Settings.Instance.IsTelemetryForwardingEnabled));

                var telemetryWrapper = DeviceSelector.TelemetryWrapper;

                // Start and stop are each guarded by IsForwarding, so repeated notifications do
                // not start a second session or stop one twice.
                if (telemetryWrapper != null && (ServerStatus == ServerStatus.Connected))
                {
                    if (Settings.Instance.IsTelemetryForwardingEnabled && !telemetryWrapper.TelemetryForwarder.IsForwarding)
                        telemetryWrapper.TelemetryForwarder.StartForwarding(Client.ServerUri.AbsoluteUri);

                    else if (!Settings.Instance.IsTelemetryForwardingEnabled && telemetryWrapper.TelemetryForwarder.IsForwarding)
                        telemetryWrapper.TelemetryForwarder.StopForwarding();
                }
            }
        }

        /// <summary>
        /// Turning off telemetry in the app state also disables the telemetry receiver selection.
        /// </summary>
        private void AppState_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e == null || e.PropertyName == nameof(AppState.IsTelemetryEnabled))
            {
                if (!AppState.Instance.IsTelemetryEnabled)
                {
                    // Assigns only when the mode is not already Disabled, which avoids raising an
                    // extra settings change.
                    if (Settings.Instance.TelemetryReceiverSelection.Mode != DeviceSelectionMode.Disabled)
                        Settings.Instance.TelemetryReceiverSelection = new DeviceSelection { Mode = DeviceSelectionMode.Disabled };
                }
            }
        }

        /// <summary>
        /// Declared async void as an event handler, so the catch below is the only place its
        /// failures are seen; an exception during the licence fetch skips every later step,
        /// including the forwarding restart.
        /// </summary>
        private async void OnServerStatusChanging(object sender, Sylenix.CS.EventArguments.PropertyChangingEventArgs args)
        {
            try
            {
                // The event payload carries boxed ServerStatus values for both the old and the new
                // status.
                var oldValue = (ServerStatus)args.OldValue;
                var newValue = (ServerStatus)args.NewValue;
                // Captured before the licence await, so the forwarding restart below acts on the
                // receiver that was current when the change began.
                var telemetryWrapper = DeviceSelector.TelemetryWrapper;

                log.Debug(m => m("The server status is changing from '{0}' to '{1}'. (telemetryReceiver: {2}, isTelemetryForwardingEnabled: {3})",
                    oldValue, newValue, telemetryWrapper?.TelemetryReceiver.Port.DisplayName, Settings.Instance.IsTelemetryForwardingEnabled));

                if (oldValue == ServerStatus.Connected)
                {
                    // The clients from the previous connection are disposed when leaving Connected
                    // and are created again on the next Connected.
                    SettingsClient?.Dispose();
                    SyncStatusClient?.Dispose();
                }

                if (newValue == ServerStatus.Connected)
                {
                    // The licence is fetched again on every transition to Connected and stored in
                    // the app state before the checks below read it.
                    var license = await Client.GetServerLicense();

                    AppState.Instance.LicenceInfo = license;

                    SettingsClient = new SettingsClient(Client.ServerUri, Client.AuthState, Client.AllowCertificateWithThumbprint);
                    SyncStatusClient = new SyncStatusClient(Client.ServerUri, Client.AuthState, Client.AllowCertificateWithThumbprint);

                    // Reset the demo mode setting if the server doesn't support it
                    if (!AppState.Instance.IsDemoModeSupported)
                        Settings.Instance.IsDemoModeEnabled = false;

                    // Update the UI theme if it is no longer available
                    var availableThemes = license.GetAvailableThemes();

                    // When the saved theme is not licensed, the first available one is chosen, or
                    // the default value if the list is empty.
                    if (!availableThemes.Contains(Settings.Instance.Theme))
                        Settings.Instance.Theme = availableThemes.FirstOrDefault();

                    // Reset Epd settings if none of the sensor types returned from the server are supported
                    if (license.LimitToSensorTypes != null && !license.LimitToSensorTypes.Any())
                        Settings.Instance.EpdReaderSelection = new DeviceSelection { Mode = DeviceSelectionMode.Disabled };
                }

                // Restart Telemetry Forwarder
                if (telemetryWrapper != null && Settings.Instance.IsTelemetryForwardingEnabled)
                {
                    // Stopping on leaving Connected and starting on entering it gives each
                    // connection its own forwarding session aimed at the current server URI.
                    if (oldValue == ServerStatus.Connected)
                        telemetryWrapper.TelemetryForwarder.StopForwarding();

                    if (newValue == ServerStatus.Connected)
                        telemetryWrapper.TelemetryForwarder.StartForwarding(Client.ServerUri.AbsoluteUri);
                }
            }
            catch (Exception er)
            {
                log.Error("Error whilst monitoring server status change", er);
            }
        }

        /// <summary>
        /// While connected with forwarding enabled, disposes the old receiver's forwarder and
        /// starts the new one. Otherwise it does nothing, and the settings and status handlers
        /// start forwarding later.
        /// </summary>
        private void OnTelemetryReceiverChanging(object sender, Sylenix.CS.EventArguments.PropertyChangingEventArgs args)
        {
            var oldValue = args.OldValue as TelemetryWrapper;
            var newValue = args.NewValue as TelemetryWrapper;

            log.Debug(m => m("The telemetry receiver is changing from '{0}' to '{1}'. (serverStatus: {2}, isTelemetryForwardingEnabled: {3})",
                oldValue?.TelemetryReceiver.Port.DisplayName ?? "null", newValue?.TelemetryReceiver.Port.DisplayName ?? "null", ServerStatus, Settings.Instance.IsTelemetryForwardingEnabled));

            if (ServerStatus == ServerStatus.Connected && Settings.Instance.IsTelemetryForwardingEnabled)
            {
                if (oldValue != null)
                    oldValue.TelemetryForwarder?.Dispose();

                if (newValue != null)
                    newValue.TelemetryForwarder.StartForwarding(Client.ServerUri.AbsoluteUri);
            }
        }

        /// <summary>
        /// Each pass sets Connecting, validates the server and maps the result to a status. A
        /// compatible server is logged into, licence and collection-change clients are opened, and
        /// concurrency is checked; if that passes, the status becomes Connected and the pass blocks
        /// until disconnect, then retries at once. Every other outcome sets a failure status and
        /// waits SERVER_POLL_INTERVAL before the next pass.
        /// </summary>
        private async Task MaintainServerConnection(string accessToken, CancellationToken token)
        {
            try
            {
                log.Debug("Starting server polling...");

                // Runs from the first attempt and feeds the self-host start-up grace check below.
                var stopwatch = Stopwatch.StartNew();
                var qualaNorService = ServiceLocator.ServiceProvider.GetService<IQualaNorService>();

                while (!token.IsCancellationRequested)
                {
                    // Reset on each pass so only the current attempt decides whether the delay is
                    // skipped.
                    var retryImmediately = false;

                    try
                    {
                        // Published at the start of every attempt, so after a drop the status
                        // passes from Connected to Connecting and the old clients and forwarder
                        // are released.
                        ServerStatus = ServerStatus.Connecting;
                        var serverValidationResult = await Client.ValidateServer(false).ConfigureAwait(false);

                        switch (serverValidationResult.Compatibility)
                        {
                            case ServerCompatibility.Compatible:
                                
                                // A failed login sets Unauthorized and leaves the switch, so the
                                // loop waits the full poll interval before trying again.
                                var logonResult = await Client.LogIn(accessToken).ConfigureAwait(false);

                                if (!logonResult)
                                {
                                    ServerStatus = ServerStatus.Unauthorized;
                                    break;
                                }

                                // Both clients are disposed when this block exits, whether by
                                // disconnect, by a failed concurrency check or by an exception.
                                using (var signalrClient = new ConcurrentLicenceClient(Client.ServerUri, Client.AuthState, Client.AllowCertificateWithThumbprint))
                                using (var collectionChangedClient = new CollectionChangedClient(Client.ServerUri, Client.AuthState, Client.HttpClient, Client.AllowCertificateWithThumbprint))
                                {
                                    // Ensure that the server connection is established
                                    await signalrClient.EnsureConnection(token);
                                    var concurrencyTest = await signalrClient.ValidateConcurrency();

                                    // A null concurrency result counts as a failure and gives
                                    // MaximumConcurrency.
                                    if (concurrencyTest?.Successful ?? false)
                                    {
                                        // Set before the observables are created, so the status
                                        // handler's licence fetch and client setup run at this
                                        // point.
                                        ServerStatus = ServerStatus.Connected;

                                        // The three observables stay subscribed only while
                                        // connected and are disposed, in reverse order, before the
                                        // outer clients.
                                        using (await CustomResourceObservableCollection.Create(collectionChangedClient))
                                        using (await DomainObservable.Create(collectionChangedClient))
                                        using (await ZoneObservable.Create(collectionChangedClient))
                                        {
                                            // Wait until the connection is lost or the request is cancelled
                                            await signalrClient.WaitForDisconnect(token);
                                        }

                                        // Try reconnecting immediately when the connection has been dropped unexpectedly but don't retry if the app is shutting down
                                        log.Warn(m => m("An unexpected server disconnect has occurred. Attempting to reconnect immediately..."));
                                        // Skips the poll delay; if the wait ended because of
                                        // cancellation, the loop condition still stops the next
                                        // pass.
                                        retryImmediately = true;
                                    }
                                    else
                                    {
                                        ServerStatus = ServerStatus.MaximumConcurrency;
                                    }
                                }
                                break;

                            case ServerCompatibility.NotCompatible:
                                ServerStatus = ServerStatus.UpdateRequired;
                                break;

                            case ServerCompatibility.InvalidLicense:
                                ServerStatus = ServerStatus.InvalidLicense;
                                break;

                            case ServerCompatibility.NoAdminAccount:
                                ServerStatus = ServerStatus.NoAdminAccount;
                                break;

                            // Any compatibility value not named above is reported as NotFound.
                            default:
                                ServerStatus = ServerStatus.NotFound;
                                break;
                        }
                    }
                    catch (Exception er)
                    {
                        // Order matters: cancellation is silent, the self-host fault states are
                        // checked for every other exception type, and plain HTTP failures come
                        // last. For example, an HttpRequestException with self-hosting on retries
                        // at once at 30 seconds elapsed, but at 70 seconds it sets NotFound and
                        // waits 10 seconds.
                        if (er is TaskCanceledException)
                        {
                            // Don't report cancellation or application shutdown errors
                        }
                        else if (AppState.Instance.IsSelfHostEnabled && qualaNorService.Status == QualaNorServiceState.Faulted)
                        {
                            log.Warn(m => m("Unable to connect to the self-hosted server because it has faulted."));
                            ServerStatus = ServerStatus.RemoveDnaServiceFaulted;
                        }
                        else if (AppState.Instance.IsSelfHostEnabled && qualaNorService.Status == QualaNorServiceState.LocalServerConflict)
                        {
                            log.Info(m => m("Unable to connect to the self-hosted server because there is another QualaNor server running locally."));
                            ServerStatus = ServerStatus.LocalServerConflict;
                        }
                        else if (er is HttpRequestException && AppState.Instance.IsSelfHostEnabled && stopwatch.Elapsed < SELF_HOSTED_SERVER_STARTUP_GRACE_PERIOD)
                        {
                            // Allows extra time for the QualaNor service to finish starting up - don't display an error if the server still isn't available
                            log.Debug(m => m("A connection to the self-hosted server couldn't be established within {0:0.00} seconds. It is assumed that the self-hosted server hasn't finished starting up. Attempting to reconnect immediately...", stopwatch.Elapsed.TotalSeconds));
                            retryImmediately = true;
                        }
                        else if (er is ArgumentNullException || er is HttpRequestException)
                        {
                            log.Info(m => m("The server is currently unobtainable. Another attempt to establish a connection will be made in {0} seconds.", SERVER_POLL_INTERVAL.TotalSeconds));
                            ServerStatus = ServerStatus.NotFound;
                        }
                        else
                        {
                            log.Error(m => m("An error occurred when polling the server. Another attempt to establish a connection will be made in {0} seconds.", SERVER_POLL_INTERVAL.TotalSeconds), er);
                            ServerStatus = ServerStatus.UnknownError;
                        }
                    }

                    // Task.Delay throws TaskCanceledException when the token is cancelled, and the
                    // outer catch treats that as a normal exit.
                    if (!token.IsCancellationRequested && !retryImmediately)
                        await Task.Delay(SERVER_POLL_INTERVAL, token).ConfigureAwait(false);
                }
            }
            catch (TaskCanceledException)
            {
                // Ignore cancellation - expected behaviour
            }
            catch (Exception er)
            {
                // Anything that escapes the per-attempt handling ends the loop for good; no later
                // reconnect is made for this instance.
                log.Error("An error occurred when polling the server. The server connection retry loop has been terminated.", er);
            }
        }

        /// <summary>
        /// Declared async void, so failures are only logged and IsUpdateAvailable keeps its value.
        /// When no UpdaterService is registered it does nothing.
        /// </summary>
        public async void CheckForApplicationUpdates()
        {
            try
            {
                if (updaterService != null)
                    IsUpdateAvailable = await updaterService.IsUpdateAvailable().ConfigureAwait(false);
            }
            catch (Exception er)
            {
                log.Error("An error occurred when checking for application updates.", er);
            }
        }

        /// <summary>
        /// Logs the new status before subscribers are notified, so the log shows the change ahead
        /// of any work it triggers.
        /// </summary>
        protected override void SendPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (propertyName == nameof(ServerStatus))
                log.Debug(m => m("Server status has changed to {0}.", ServerStatus.ToDisplayString()));

            base.SendPropertyChanged(propertyName);
        }

        /// <summary>
        /// Handlers are removed first so that status or receiver changes during shutdown do not
        /// start new work. The children and the client are disposed next, and last the loop's token
        /// is cancelled and disposed, but only if it was not already cancelled.
        /// </summary>
        public void Dispose()
        {
            Settings.Instance.PropertyChanged -= Settings_PropertyChanged;
            AppState.Instance.PropertyChanged -= AppState_PropertyChanged;

            DeviceSelector.DetachPropertyChanging<Ports.ComPortDeviceSelector>(m => m.TelemetryWrapper, OnTelemetryReceiverChanging);
            DetachPropertyChanging<MasterPageViewModel>(m => m.ServerStatus, OnServerStatusChanging, true);

            IssueReturnViewModel.Dispose();
            TeamViewModel.Dispose();
            Client.Dispose();

            if (!cts.IsCancellationRequested)
            {
                cts.Cancel();
                cts.Dispose();
            }
        }

        public QualaNorClient Client { get; }
        public Ports.ComPortDeviceSelector DeviceSelector { get; }
        public Services.Storage.RemovableStorageWatcher RemovableStorageWatcher { get; }
        public Services.EpdCaching.ReinsertedEpdCacheService ReinsertedEpdCacheService { get; }
        public IssueReturnViewModel IssueReturnViewModel { get; }
        public TeamViewModel TeamViewModel { get; }
        public ProximityViewModel ProximityViewModel { get; }
        public ExportViewModel ExportViewModel { get; }

        /// <summary>
        /// Set from the background connection loop, so notifications for it can arrive off the UI
        /// thread.
        /// </summary>
        public ServerStatus ServerStatus
        {
            get { return serverStatus; }
            set { SetProperty(ref serverStatus, value); }
        }

        public bool IsDemoModeSupported
        {
            get { return isDemoModeSupported; }
            set { SetProperty(ref isDemoModeSupported, value); }
        }

        /// <summary>
        /// Created by OnServerStatusChanging each time the status becomes Connected and disposed
        /// when it leaves Connected.
        /// </summary>
        public SettingsClient SettingsClient
        {
            get { return settingsClient; }
            private set { SetProperty(ref settingsClient, value); }
        }

        /// <summary>
        /// Has the same lifetime as SettingsClient and is tied to the current connection.
        /// </summary>
        public SyncStatusClient SyncStatusClient
        {
            get { return syncStatusClient; }
            private set { SetProperty(ref syncStatusClient, value); }
        }

        public bool IsUpdateAvailable
        {
            get { return isUpdateAvailable; }
            private set { SetProperty(ref isUpdateAvailable, value); }
        }
    }
}
