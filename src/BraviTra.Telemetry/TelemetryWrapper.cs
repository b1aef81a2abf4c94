/*
 * Builds the pipeline for one telemetry receiver. It creates a monitor, a status handler, a GUI
 * handler and a forwarder, passes the receiver's byte and measurement events on with the receiver
 * as sender, and starts reception with a token that is cancelled on disposal. Each measurement
 * event marks the status handler as connected. Unless the wrapper is for RSSI calibration, it also
 * feeds the newest RSSI reading into the shared RssiAverageDictionary and writes the event to the
 * GUI handler on a thread-pool task. Status changes of a concrete TelemetryReceiver are copied
 * into the status handler.
 */
using QualaNor.Providers;
using System;
using System.Threading.Tasks;
using Sylenix.IO.Ports.ComPort;
using Sylenix.CS.Universal.Concurrency;
using Microsoft.Extensions.Logging;
using System.Threading;
using Sylenix.CS.Models;
using Sylenix.Logging;
using Sylenix.Telemetry;
using System.Linq;
using BraviTra.Telemetry.Interfaces;
using BraviTra.Telemetry.RssiAveraging;

namespace BraviTra.Telemetry
{
    public class TelemetryWrapper : NotifyPropertyChanged, IDisposable
    {
        // Needed to log.
        static ILogger log => LogHelper.GetLogger<TelemetryWrapper>();

        /// <summary>
        /// Used to dispose once.
        /// </summary>
        private readonly ActionMutex disposeMutex = new ActionMutex();

        // Needed to cancel background operations.
        private readonly CancellationTokenSource cts;

        /// <summary>
        /// When true, measurements are only passed on and mark the receiver as connected; RSSI
        /// averaging and GUI writes are skipped.
        /// </summary>
        private readonly bool isForRssiCalibration;

        public Guid ID { get; } = Guid.NewGuid();

        /// <summary>
        /// Occurs when a given number of bytes are read from the telemetry receiver.
        /// </summary>
        public event EventHandler<BytesEventArgs> BytesReceived;
        /// <summary>
        /// Occurs when a given number of bytes are sent from the telemetry receiver.
        /// </summary>
        public event EventHandler<BytesEventArgs> BytesSent;

        /// <summary>
        /// Occurs when a measurement has been received. This can be used by a telemetry gui manager.
        /// </summary>
        public event EventHandler<MeasurementReceivedEventArgs> MeasurementReceived;

        public TelemetryWrapper(ITelemetryReceiver telemetryReceiver, ITelemetryAppState telemetryAppState, ITelemetryFilterSettings telemetryFilterSettings, bool isForRssiCalibration = false)
        {
            this.isForRssiCalibration = isForRssiCalibration;
            TelemetryReceiver = telemetryReceiver ?? throw new ArgumentNullException(nameof(telemetryReceiver));
            cts = new CancellationTokenSource();

            // The helpers are created before subscribing and before StartReceiving, so no event
            // can arrive while they are still null.
            Monitor = new TelemetryReceiverMonitor(telemetryReceiver);
            TelemetryReceiverStatusHandler = new TelemetryReceiverStatusHandler(telemetryReceiver.Port);
            TelemetryGuiHandler = new TelemetryGuiHandler(telemetryReceiver);
            TelemetryForwarder = new TelemetryForwarder(telemetryReceiver, telemetryAppState, telemetryFilterSettings);

            TelemetryReceiver.BytesReceived += TelemetryReceiver_BytesReceived;
            TelemetryReceiver.BytesSent += TelemetryReceiver_BytesSent;
            TelemetryReceiver.MeasurementReceived += TelemetryReceiver_MeasurementReceived;

            if(telemetryReceiver is TelemetryReceiver receiver)
            {
                receiver.AttachPropertyChanged<Telemetry.TelemetryReceiver>(m => m.TelemetryReceiverStatus, OnTelemetryReceiverStatusChanged);
            }
            // Reception starts last, after every handler is attached, and is tied to cts so
            // Dispose can stop it.
            TelemetryReceiver.StartReceiving(cts.Token);
        }

        public void Dispose()
        {
            // Unsubscribing comes first so no new event reaches the helpers while they are
            // disposed; only the cancellation below is guarded to run once, and the other steps
            // repeat on every Dispose call.
            TelemetryReceiver.BytesReceived -= TelemetryReceiver_BytesReceived;
            TelemetryReceiver.BytesSent -= TelemetryReceiver_BytesSent;
            TelemetryReceiver.MeasurementReceived -= TelemetryReceiver_MeasurementReceived;
            if (TelemetryReceiver is TelemetryReceiver receiver)
            {
                receiver.DetachPropertyChanged<Telemetry.TelemetryReceiver>(m => m.TelemetryReceiverStatus, OnTelemetryReceiverStatusChanged);
            }
            // InvokeOnce stops a second Dispose from cancelling or disposing a token source that
            // has already been disposed.
            disposeMutex.InvokeOnce(() =>
            {
                cts.Cancel();
                cts.Dispose();
            });
            Monitor.Dispose();
            TelemetryReceiverStatusHandler.Dispose();
            TelemetryGuiHandler.Dispose();
            TelemetryForwarder.Dispose();
        }

        public string DisplayName => TelemetryReceiver.Port.DisplayName;

        public TelemetryReceiverMonitor Monitor { get; }
        public TelemetryReceiverStatusHandler TelemetryReceiverStatusHandler { get; }
        public TelemetryGuiHandler TelemetryGuiHandler { get; }
        public TelemetryForwarder TelemetryForwarder { get; }

        /// <summary>
        /// The instance of the telemetry receiver that is wrapped.
        /// </summary>
        public ITelemetryReceiver TelemetryReceiver { get; }

        public override string ToString()
        {
            return DisplayName;
        }
        #region Private Methods
        private void TelemetryReceiver_MeasurementReceived(object sender, MeasurementReceivedEventArgs e)
        {
            // Passing the event on happens synchronously on the receiver's thread, before the
            // status handler resets its one-minute idle timeout.
            MeasurementReceived?.Invoke(TelemetryReceiver, e);
            TelemetryReceiverStatusHandler.OnMeasurementReceived();

            // Skip the gui write and RSSI averaging when used for RSSI calibration.
            if (isForRssiCalibration) return;

            // Not awaited, so the GUI write does not hold up the receiver's event thread;
            // exceptions are logged in the catch rather than lost.
            Task.Run(async () =>
            {
                try
                {
                    var ah = RssiAverageDictionary.Current.GetHelper(e.SensorType.ID, e.SerialNo);
                    // Only the latest measurement by timestamp contributes RSSI: for measurements
                    // at times 1, 3 and 2, the one at 3 is used. An empty Measurements array makes
                    // Last throw, which the catch logs.
                    var m = e.Measurements.OrderBy(m => m.Timestamp).Last();
                    var rssi = m.Info.Rssi;
                    // Measurements without RSSI are skipped and leave the average unchanged.
                    if(rssi != null)
                    {
                        ah.AddRssiMeasurement(rssi.Value);
                    }

                    // Uses cts.Token so a write still pending when the wrapper is disposed can be
                    // cancelled.
                    await TelemetryGuiHandler.Write(e, cts.Token).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    log.Error(m => m("An error occurred when handling the measurement received event on the telemetry receiver {0}.", TelemetryReceiver.Port.DisplayName), exception);
                }
            });
        }

        private void TelemetryReceiver_BytesSent(object sender, BytesEventArgs e)
        {
            BytesSent?.Invoke(TelemetryReceiver, e);
        }

        private void TelemetryReceiver_BytesReceived(object sender, BytesEventArgs e)
        {
            BytesReceived?.Invoke(TelemetryReceiver, e);
        }

        private void OnTelemetryReceiverStatusChanged(TelemetryReceiver receiver, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Link it to the telemetry receiver status handler class.
            TelemetryReceiverStatusHandler.TelemetryReceiverStatus = receiver.TelemetryReceiverStatus;
        }
        #endregion
    }
}
