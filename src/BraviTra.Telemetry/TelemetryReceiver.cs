/*
 * Base for telemetry receivers on a port. Subclasses supply start, stop and initialization, and
 * feed a provider's parsing through Deserialize. Deserialize wraps the stream so that byte traffic
 * is re-raised as BytesReceived and BytesSent with the receiver as sender. The provider reports
 * parsed data through OnMeasurementReceived, which raises MeasurementReceived. Dispose cancels an
 * internal token, after which no more measurement events are raised, and then awaits
 * StopReceiving.
 */
using System;
using System.Buffers;
using System.Threading.Tasks;
using BraviTra.Telemetry;
using BraviTra.Telemetry.Streams;
using QualaNor.Providers;
using System.IO;
using System.Threading;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Sylenix.IO.Ports.ComPort;
using Sylenix.CS.Models;
using Sylenix.Telemetry;

namespace BraviTra.Telemetry {
    public abstract class TelemetryReceiver : NotifyPropertyChanged, IComPortDevice, ITelemetryReceiver {
        private static ILogger log => LogHelper.GetLogger<TelemetryReceiver>();
        private ConnectionStatus serialConnectionStatus;
        private TelemetryReceiverStatus telemetryReceiverStatus;
        private readonly ActionMutex disposeMutex = new();
        /// <summary>
        /// Used only as a flag: once it is cancelled, OnMeasurementReceived stops raising events.
        /// </summary>
        private readonly CancellationTokenSource cts = new();

        /// <summary>
        /// A new GUID per instance, fixed for its lifetime.
        /// </summary>
        public System.Guid ID { get; } = Guid.NewGuid();
        protected TelemetryReceiver(Port port) {
            Port = port;
        }

        public abstract Task StartReceiving(CancellationToken cancellationToken);

        public abstract Task StopReceiving(CancellationToken cancellationToken);

        public abstract Task<bool> TryInitialize(CancellationToken token);

        /// <summary>
        /// Declared async void, so callers cannot await the stop. Errors from StopReceiving are
        /// caught and logged here.
        /// </summary>
        public virtual async void Dispose() {
            try {
                log.Debug(m => m("Disposing of the '{0}' Telemetry receiver...", this.DisplayName));
                // Cancelling first means measurements parsed while StopReceiving runs are no
                // longer raised.
                disposeMutex.InvokeOnce(() => {
                    cts.Cancel();
                    cts.Dispose();
                });
                await StopReceiving(CancellationToken.None).ConfigureAwait(false);
                log.Debug(m => m("Disposed of the '{0}' Telemetry receiver.", this.DisplayName));
            } catch (Exception e) {
                log.Error(m => m("An error occurred when disposing of the '{0}' Telemetry receiver.", this.DisplayName), e);
            }
        }

        public string DisplayName { get { return Port.DisplayName; } }
        public Port Port { get; }

        public ConnectionStatus SerialConnectionStatus {
            get { return serialConnectionStatus; }
            set { SetProperty(ref serialConnectionStatus, value); }
        }

        public TelemetryReceiverStatus TelemetryReceiverStatus {
            get { return telemetryReceiverStatus; }
            // Only subclasses set the receiver status; the value is stored through the base
            // class's SetProperty.
            protected set {
                SetProperty(ref telemetryReceiverStatus, value);
            }
        }

        public event EventHandler<BytesEventArgs> BytesReceived;
        public event EventHandler<BytesEventArgs> BytesSent;
        public event EventHandler<MeasurementReceivedEventArgs> MeasurementReceived;

        public override string ToString() {
            return DisplayName;
        }

        /// <summary>
        /// The provider gets CancellationToken.None, so parsing ends only when the provider returns
        /// or throws.
        /// </summary>
        protected async Task Deserialize(Provider provider, Stream stream) {
            using var monitoringStream = new MonitoringStream(stream);
            try {
                monitoringStream.BytesReceived += MonitoringStream_BytesReceived;
                monitoringStream.BytesSent += MonitoringStream_BytesSent;
                await provider.Deserialize(monitoringStream, OnMeasurementReceived, CancellationToken.None).ConfigureAwait(false);
            } finally {
                monitoringStream.BytesSent -= MonitoringStream_BytesSent;
                monitoringStream.BytesReceived -= MonitoringStream_BytesReceived;
            }
        }

        /// <summary>
        /// Handlers run synchronously inside Invoke and the returned task is always already
        /// completed, so async handlers are not awaited.
        /// </summary>
        protected Task OnMeasurementReceived(MeasurementReceivedEventArgs e) {
            var invokeTask = Task.CompletedTask;
            if (!cts.IsCancellationRequested) {
                MeasurementReceived?.Invoke(this, e);
            }
            return invokeTask;
        }

        protected void MonitoringStream_BytesReceived(object sender, BytesEventArgs e) {
            BytesReceived?.Invoke(this, e);
        }

        private void MonitoringStream_BytesSent(object sender, BytesEventArgs e) {
            BytesSent?.Invoke(this, e);
        }
    }
}
