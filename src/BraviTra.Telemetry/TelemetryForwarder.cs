/*
 * Connects a telemetry receiver to a server. It listens to the receiver's MeasurementReceived
 * event from construction on, and while forwarding is started it hands each event to a
 * BatchMeasurementForwarder that sends at most once per second. When the filter mode is Forward,
 * measurements are cut down by the signal-strength filter before queueing. StartForwarding and
 * StopForwarding must alternate, and each throws if called out of turn. Dispose stops forwarding
 * and detaches from the receiver.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Telemetry;
using Microsoft.Extensions.Logging;
using BraviTra.Telemetry.Interfaces;
using QualaNor.Client.Shared.Enums;
using QualaNor.Observable.Models;
using QualaNor.Providers;

namespace BraviTra.Telemetry {
    public class TelemetryForwarder : IDisposable {
        private static ILogger log => LogHelper.GetLogger<TelemetryForwarder>();
        private BatchMeasurementForwarder batchMeasurementForwarder;
        /// <summary>
        /// Cancelled on Dispose; its token goes with each queued event so that pending writes stop.
        /// </summary>
        private readonly CancellationTokenSource cts = new();
        private readonly ActionMutex disposeMutex = new();
        private readonly ITelemetryAppState telemetryAppState;
        private readonly ITelemetryReceiver telemetryReceiver;
        private readonly ITelemetryFilterSettings telemetryFilterSettings;

        public TelemetryForwarder(ITelemetryReceiver telemetryReceiver, ITelemetryAppState telemetryAppState, ITelemetryFilterSettings telemetryFilterSettings) {
            // Only the receiver is checked for null; the app state and filter settings are used as
            // given.
            this.telemetryReceiver = telemetryReceiver ?? throw new ArgumentNullException(nameof(telemetryReceiver));
            this.telemetryAppState = telemetryAppState;
            this.telemetryFilterSettings = telemetryFilterSettings;
            this.telemetryReceiver.MeasurementReceived += TelemetryReceiver_MeasurementReceived;
        }

        public void Dispose() {
            // Cancelling and disposing cts goes through disposeMutex.InvokeOnce, while the stop
            // and unsubscribe below run on each call.
            disposeMutex.InvokeOnce(() => {
                cts.Cancel();
                cts.Dispose();
            });
            // Checking first keeps a repeated Dispose from reaching the exception in
            // StopForwarding.
            if (IsForwarding) {
                StopForwarding();
            }
            telemetryReceiver.MeasurementReceived -= TelemetryReceiver_MeasurementReceived;
        }

        public bool IsForwarding => batchMeasurementForwarder != null;
        public string DisplayName => telemetryReceiver?.Port.DisplayName;

        public void StopForwarding() {
            log.Debug(m => m("Stopping forwarding telemetry data from {0} to '{1}'...", DisplayName, batchMeasurementForwarder?.ServerHostUrl));
            if (!IsForwarding) {
                throw new InvalidOperationException($"{nameof(StopForwarding)} cannot be called before {nameof(StartForwarding)} has been called.");
            }

            batchMeasurementForwarder?.Dispose();
            // Clearing the field is what makes IsForwarding false and lets StartForwarding be
            // called again.
            batchMeasurementForwarder = null;

            log.Debug(m => m("Stopped forwarding telemetry data from {0} to '{1}'.", DisplayName, batchMeasurementForwarder?.ServerHostUrl));
        }

        public void StartForwarding(string serverHostUrl) {
            log.Debug(m => m("Starting forwarding telemetry data from {0} to '{1}'...", DisplayName, serverHostUrl));
            if (IsForwarding) {
                throw new InvalidOperationException($"{nameof(StartForwarding)} cannot be called more than once without calling {nameof(StopForwarding)} in between.");
            }

            // The one-second interval makes the batch forwarder send at most one round of requests
            // per second for this receiver.
            batchMeasurementForwarder = new BatchMeasurementForwarder(serverHostUrl, telemetryAppState, minimumInterval: TimeSpan.FromSeconds(1), sourceName: this.DisplayName);

            log.Debug(m => m("Started forwarding telemetry data from {0} to '{1}'.", DisplayName, serverHostUrl));
        }

        private async void TelemetryReceiver_MeasurementReceived(object sender, MeasurementReceivedEventArgs e) {
            try {
                // The handler is async void, so any exception would escape to the raising context;
                // everything is therefore caught and logged here.
                var isForwarding = IsForwarding;
                if (isForwarding && telemetryFilterSettings.TelemetryFilterMode == TelemetryFilterMode.Forward) {
                    // ToArray applies the filter now, against the signal-strength averages current
                    // at receipt, rather than later when the batch is sent.
                    e = new MeasurementReceivedEventArgs(e.SerialNo, e.SensorType, e.Measurements.ApplySignalStrengthFilter(e.SensorType.ID, e.SerialNo, telemetryFilterSettings.TelemetrySignalStrengthFilter).ToArray());
                }
                // If forwarding stopped after the check above, the null field yields a completed
                // task and the event is dropped.
                var processTask = batchMeasurementForwarder?.ProcessMeasurements(e, cts.Token) ?? Task.CompletedTask;
                await processTask.ConfigureAwait(false);
            } catch (Exception err) {
                log.Error(m => m("An error occurred when handling measurements received by the telemetry receiver for forwarding.", DisplayName), err);
            }
        }
    }
}
