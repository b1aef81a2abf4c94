/*
 * Counts bytes read, bytes written and measurements for a single telemetry receiver, and records
 * when it connected. The constructor subscribes to the receiver's byte events, to the static
 * TelemetryUtilities.MeasurementReceived event and, for a concrete TelemetryReceiver, to changes
 * of SerialConnectionStatus; Dispose removes the same subscriptions. Because the static event
 * holds a reference to the handler, a monitor that is never disposed stays alive and keeps
 * counting.
 */
using QualaNor.Providers;
using System;
using Sylenix.Telemetry;
using BraviTra.Telemetry.Concurrency;
using Sylenix.CS.Models;

namespace BraviTra.Telemetry
{
    public class TelemetryReceiverMonitor : NotifyPropertyChanged, IDisposable
    {
        private readonly ITelemetryReceiver telemetryReceiver;

        public TelemetryReceiverMonitor(ITelemetryReceiver telemetryReceiver)
        {
            this.telemetryReceiver = telemetryReceiver ?? throw new ArgumentNullException(nameof(telemetryReceiver));
            this.telemetryReceiver.BytesReceived += TelemetryReceiver_BytesReceived;
            this.telemetryReceiver.BytesSent += TelemetryReceiver_BytesSent;

            // Only the concrete receiver exposes SerialConnectionStatus; any other implementation
            // is treated as connected from the moment the monitor is created.
            if (telemetryReceiver is TelemetryReceiver receiver)
            {
                receiver.AttachPropertyChanged<TelemetryReceiver>(m => m.SerialConnectionStatus, OnSerialConnectionStatusChanged);
            }
            else
            {
                DateConnected = DateTimeOffset.UtcNow;
            }

            TelemetryUtilities.MeasurementReceived += TelemetryUtilities_MeasurementReceived;
        }

        public void Dispose()
        {
            TelemetryUtilities.MeasurementReceived -= TelemetryUtilities_MeasurementReceived;

            if (telemetryReceiver is TelemetryReceiver receiver)
            {
                receiver.DetachPropertyChanged<TelemetryReceiver>(m => m.SerialConnectionStatus, OnSerialConnectionStatusChanged);
            }

            telemetryReceiver.BytesReceived -= TelemetryReceiver_BytesReceived;
            telemetryReceiver.BytesSent -= TelemetryReceiver_BytesSent;
        }

        public ThreadSafeCounter BytesReadCounter { get; } = new ThreadSafeCounter();
        public ThreadSafeCounter BytesWrittenCounter { get; } = new ThreadSafeCounter();
        public ThreadSafeCounter MeasurementCounter { get; } = new ThreadSafeCounter();

        #region Notifier Properties
        private DateTimeOffset? dateConnected;
        public DateTimeOffset? DateConnected
        {
            get { return dateConnected; }
            private set { SetProperty(ref dateConnected, value); }
        }
        #endregion
        #region Private Methods
        private void OnSerialConnectionStatusChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Each switch to Connected overwrites DateConnected, so after a reconnect it holds the
            // latest connection time rather than the first.
            if (sender is TelemetryReceiver receiver && receiver.SerialConnectionStatus == ConnectionStatus.Connected)
            {
                DateConnected = DateTimeOffset.UtcNow;
            }
        }

        private void TelemetryUtilities_MeasurementReceived(object sender, MeasurementReceivedEventArgs e)
        {
            // The static event carries measurements from every receiver that goes through
            // TelemetryUtilities.InvokeMeasurementReceived and passes its Filter, so only those
            // sent by this monitor's receiver are counted; filtered-out measurements never arrive
            // here.
            if (sender == telemetryReceiver)
            {
                // Counts measurements, not events: an event carrying 3 measurements adds 3.
                MeasurementCounter.Increment((ulong)e.Measurements.Length);
            }
        }

        private void TelemetryReceiver_BytesReceived(object sender, BytesEventArgs e)
        {
            BytesReadCounter.Increment((ulong)e.Bytes.Length);
        }

        private void TelemetryReceiver_BytesSent(object sender, BytesEventArgs e)
        {
            BytesWrittenCounter.Increment((ulong)e.Bytes.Length);
        }
        #endregion
    }
}
