using Sylenix.CS.Models;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Helpers;
using BraviTra.Core.SignalR;
using BraviTra.Core.ViewModels.Insterfaces;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.Services;
using BraviTra.Telemetry;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BraviTra.Core.ViewModels.Abstractions
{
    /// <summary>
    /// Abstract class that represents the view model for a monitoring page.
    /// </summary>
    /// <typeparam name="TRowViewModel">The type of the row view model.</typeparam>
    public abstract class MonitoringPageViewModel<TRowViewModel> : DetailPageViewModel, IMonitoringPageViewModel where TRowViewModel : MonitoringRowViewModel
    {
        private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger<MonitoringPageViewModel<TRowViewModel>>();
        private readonly ILightControlService lightController;

        protected CollectionChangedClient collectionChangedClient;
        private bool isLoading;
        private bool isGridEmpty;
        private AlarmState maxAlarmState;
        private RealTimeClient realTimeClient;

        /// <summary>
        /// Gets a value indicating whether the grid is loaded.
        /// </summary>
        public abstract bool IsLoaded { get; }

        /// <summary>
        /// Loads the rows with the specified issue/return client.
        /// </summary>
        /// <param name="collectionChangedClient">The issue/return client.</param>
        protected abstract Task LoadRows(CollectionChangedClient collectionChangedClient);

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitoringPageViewModel{TRowViewModel}"/> class.
        /// </summary>
        /// <param name="masterPageViewModel">The master page view model.</param>
        protected MonitoringPageViewModel(MasterPageViewModel masterPageViewModel) : base(masterPageViewModel)
        {
            // IsGridEmpty starts as true because no rows exist until LoadRows runs after the
            // server connects.
            isGridEmpty = true;
            Rows = new GuiObservableCollection<TRowViewModel>();
            Rows.CollectionChanged += Rows_CollectionChanged;
            
            Init();
            
            lightController = ServiceLocator.ServiceProvider.GetService<ILightControlService>();

            Settings.Instance.PropertyChanged += Settings_PropertyChanged;
            AppState.Instance.PropertyChanged += AppState_PropertyChanged;
            AttachPropertyChanged<MonitoringPageViewModel<TRowViewModel>>(m => m.MaxAlarmState, OnMaxAlarmStateChanged);

            TelemetryUtilities.MeasurementReceived += TelemetryUtilities_MeasurementReceived;
        }

        /// <summary>
        /// Disposes the view model.
        /// </summary>
        public override void Dispose()
        {
            TelemetryUtilities.MeasurementReceived -= TelemetryUtilities_MeasurementReceived;

            DetachPropertyChanged<MonitoringPageViewModel<TRowViewModel>>(m => m.MaxAlarmState, OnMaxAlarmStateChanged);
            // Resetting MaxAlarmState after its handler is detached does not refresh the light.
            // The light keeps whatever state it was last given.
            MaxAlarmState = AlarmState.Unknown;
            Settings.Instance.PropertyChanged -= Settings_PropertyChanged;
            AppState.Instance.PropertyChanged -= AppState_PropertyChanged;
            base.Dispose();
            Rows.CollectionChanged -= Rows_CollectionChanged;
        }

        /// <summary>
        /// Gets the rows.
        /// </summary>
        public GuiObservableCollection<TRowViewModel> Rows { get; }

        /// <summary>
        /// Gets or sets the real-time client.
        /// </summary>
        public RealTimeClient RealTimeClient
        {
            get => realTimeClient;
            private set => SetProperty(ref realTimeClient, value);
        }

        /// <summary>
        /// Gets a value indicating whether the grid is empty.
        /// </summary>
        public bool IsGridEmpty
        {
            get => isGridEmpty;
            set => SetProperty(ref isGridEmpty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the page is loading.
        /// </summary>
        public bool IsLoading
        {
            get => isLoading;
            set => SetProperty(ref isLoading, value);
        }

        /// <summary>
        /// Gets or sets the overall alarm state.
        /// </summary>
        public AlarmState MaxAlarmState
        {
            get => maxAlarmState;
            set => SetProperty(ref maxAlarmState, value);
        }

        /// <summary>
        /// Updates the state of the light controller.
        /// </summary>
        private async Task UpdateLightControllerState()
        {
            // Devices without a light controller, or where it reports itself unsupported, skip the
            // update entirely. Failures from SetAlarmState are only logged as warnings, so a
            // faulty light never breaks alarm handling.
            if (lightController is not null && await lightController.GetIsSupported().ConfigureAwait(false))
            {
                // When light control or telemetry is disabled, the light is driven to
                // default(AlarmState) instead of the current maximum, so turning either setting
                // off also clears the light.
                var newState = Settings.Instance.IsLightControlEnabled && AppState.Instance.IsTelemetryEnabled ? MaxAlarmState : default(AlarmState);
                try
                {
                    await lightController.SetAlarmState(newState, CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    log.Warn(m => m("Warning, unable to set light alarm state to {0}", newState), ex);
                }
            }
        }

        /// <summary>
        /// Called when the server is connected.
        /// </summary>
        protected override async void OnServerConnected()
        {
            if (AppState.Instance.IsTelemetryEnabled)
            {
                try
                {
                    // Awaiting an empty Task.Run with ConfigureAwait(false) moves the rest of this
                    // async void handler off the caller's thread, so creating clients and loading
                    // rows does not run on the thread that raised the connect event.
                    await Task.Run(() => { }).ConfigureAwait(false);
                    log.Debug("Started loading issue/return records...");
                    try
                    {
                        // IsLoading is reset in the finally block so a failing LoadRows cannot
                        // leave the page stuck in the loading state. The outer catch logs the
                        // error, because an exception escaping an async void method cannot be
                        // observed by the caller.
                        IsLoading = true;
                        // collectionChangedClient must be assigned before LoadRows adds rows,
                        // because Rows_CollectionChanged passes this field to each new row's Load
                        // and OnActivityChanging uses it to fetch SensorSettings.
                        collectionChangedClient = new CollectionChangedClient(Client.ServerUri, Client.AuthState, Client.HttpClient, Client.AllowCertificateWithThumbprint);
                        RealTimeClient = new RealTimeClient(Client.ServerUri, Client.AuthState, Client.HttpClient, Client.AllowCertificateWithThumbprint);
                        await LoadRows(collectionChangedClient).ConfigureAwait(false);
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                    log.Debug("Finished loading issue/return records.");
                }
                catch (Exception ex)
                {
                    log.Error("An error occurred when loading issue/return records.", ex);
                }
            }
        }

        /// <summary>
        /// Called when the server is disconnected.
        /// </summary>
        protected override void OnServerDisconnected()
        {
            // Both clients are disposed but not cleared. A later connect replaces them with new
            // instances before any rows are loaded.
            collectionChangedClient?.Dispose();
            RealTimeClient?.Dispose();
        }

        /// <summary>
        /// Telemetries the utilities measurement received.
        /// </summary>
        private void TelemetryUtilities_MeasurementReceived(object sender, MeasurementReceivedEventArgs e)
        {
            // A measurement is routed only to the first row whose sensor matches both the sensor
            // type ID and the serial number. Measurements for sensors not shown in the grid are
            // ignored.
            if (Rows.Any(r => r.Sensor?.SensorTypeId == e.SensorType.ID && r.Sensor?.SerialNo == e.SerialNo, out var row))
            {
                // After filtering, only the newest measurement by Timestamp is applied. If the
                // filter leaves nothing, the row keeps its previous measurement.
                if (e.Measurements.ApplyTelemetryFilter(e.SensorType.ID, e.SerialNo, Settings.Instance).OrderByDescending(m => m.Timestamp).Any(out var measurement))
                {
                    row.CurrentMeasurement = measurement;
                }
            }
        }

        /// <summary>
        /// Method called when the rows collection changes.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Values provided on the event.</param>
        private void Rows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When items are removed from the rows, we need to unload these models.
            if (e.OldItems is not null)
            {
                // Removed rows are unloaded and disposed, and their handlers are detached, so a
                // row leaving the grid no longer affects the alarm maximum, the light or the
                // empty-grid flag.
                foreach (TRowViewModel model in e.OldItems)
                {
                    model.Unload();
                    model.Dispose();

                    model.DetachPropertyChanging<TRowViewModel>(m => m.Activity, OnActivityChanging);
                    model.DetachPropertyChanged<TRowViewModel>(m => m.IsIdle, OnAlarmStateChanged);
                    model.DetachPropertyChanged<TRowViewModel>(m => m.HasTelemetryTimedOut, OnAlarmStateChanged);
                    model.DetachPropertyChanged<TRowViewModel>(m => m.HasTelemetryTimedOut, OnTelemetryTimeout);
                    model.DetachPropertyChanged<TRowViewModel>(m => m.State, OnAlarmStateChanged);
                }
            }

            // When items are added to the rows, we need to load these models.
            if (e.NewItems is not null)
            {
                foreach (TRowViewModel model in e.NewItems)
                {
                    model.Load(collectionChangedClient);

                    model.AttachPropertyChanging<TRowViewModel>(m => m.Activity, OnActivityChanging);
                    model.AttachPropertyChanged<TRowViewModel>(m => m.State, OnAlarmStateChanged);
                    model.AttachPropertyChanged<TRowViewModel>(m => m.HasTelemetryTimedOut, OnTelemetryTimeout);
                    // HasTelemetryTimedOut has two handlers: one recomputes IsGridEmpty and the
                    // other recomputes the alarm maximum, since a timed-out row drops out of both.
                    model.AttachPropertyChanged<TRowViewModel>(m => m.HasTelemetryTimedOut, OnAlarmStateChanged);
                    model.AttachPropertyChanged<TRowViewModel>(m => m.IsIdle, OnAlarmStateChanged);
                }
            }
        }

        private void OnAlarmStateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Idle rows and rows whose telemetry has timed out never count toward the page
            // maximum. With no eligible rows (including an empty grid) the maximum falls back to
            // default(AlarmState), so a stale alarm cannot keep the light on.
            var row = Rows.Where(m => !m.IsIdle && !m.HasTelemetryTimedOut).OrderByDescending(m => m.State).FirstOrDefault();
            MaxAlarmState = row?.State ?? default(AlarmState);
            
            // Play custom alert sound when alarm state changes to Alarm
            if (Settings.Instance.PlaySoundOnAlarm)
            {
                // The sound depends on the row that raised the change, not on the page maximum. It
                // plays whenever that row's State, IsIdle or HasTelemetryTimedOut changes while it
                // is an active, non-timed-out row in Alarm. This means it can repeat while the row
                // stays in Alarm.
                var updatedRow = (TRowViewModel)sender;
                if (!updatedRow.IsIdle && !updatedRow.HasTelemetryTimedOut && updatedRow.State == AlarmState.Alarm)
                {
                    CustomAudioPlayer.PlayAlarmSound();
                }
            }
        }

        private void OnTelemetryTimeout(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // The grid counts as empty when every row has timed out, including when there are no
            // rows. The value is only recomputed on a timeout change, not when rows are added or
            // removed.
            IsGridEmpty = Rows.Count(r => !r.HasTelemetryTimedOut) == 0;
        }

        private void OnActivityChanging(object sender, Sylenix.CS.EventArguments.PropertyChangingEventArgs args)
        {
            // SensorSettings is unloaded from the outgoing activity and loaded for the incoming
            // one. This way only the row's current activity keeps a loaded SensorSettings, fetched
            // through the SensorSettings/GetOne call.
            if (args.OldValue is not null)
            {
                ((Activity)args.OldValue).UnloadProperty(m => m.SensorSettings, m => m.SensorSettingsId);
            }

            if (args.NewValue is not null)
            {
                ((Activity)args.NewValue).LoadProperty(m => m.SensorSettings, collectionChangedClient, "SensorSettings/GetOne", m => m.SensorSettingsId);
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Settings control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change in receiver selection also triggers a light refresh, so the light reflects
            // the state under the new telemetry source.
            if (e.PropertyName == nameof(Settings.IsLightControlEnabled) || e.PropertyName == nameof(Settings.TelemetryReceiverSelection))
            {
                UpdateLightControllerState();
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the AppState control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void AppState_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Resuming from suspension re-sends the light state, because the light may not have
            // followed alarm changes while the application was suspended. Entering suspension does
            // not trigger an update.
            if (e.PropertyName == nameof(AppState.IsTelemetryEnabled) || (e.PropertyName == nameof(AppState.IsApplicationSuspended) && !AppState.Instance.IsApplicationSuspended))
            {
                UpdateLightControllerState();
            }
        }

        private void OnMaxAlarmStateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            UpdateLightControllerState();
        }
    }
}
