/*
 * Buffers measurement events for screen updates in a bounded channel. A background loop started in
 * the constructor merges them per sensor and hands them back through the receiver. Writers never
 * wait when the queue is full; the oldest event is dropped instead. Dispose cancels the loop.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Telemetry;
using Microsoft.Extensions.Logging;
using QualaNor.Providers;

namespace BraviTra.Telemetry {
    public class TelemetryGuiHandler : IDisposable {
        private readonly Channel<MeasurementReceivedEventArgs> guiChannel;
        private readonly CancellationTokenSource cts = new();
        private readonly ActionMutex disposeMutex = new();
        private readonly ITelemetryReceiver telemetryReceiver;
        /// <summary>
        /// Keeps at most 100 events; a write when 100 are queued drops the oldest one.
        /// </summary>
        private const int MAX_GUI_QUEUE_LENGTH = 100;
        /// <summary>
        /// Each message goes through WithFormat with the receiver's port display name placed ahead
        /// of the text.
        /// </summary>
        private ILogger log => LogHelper.GetLogger<TelemetryGuiHandler>().WithFormat($"{telemetryReceiver.Port.DisplayName} | {{0}}");

        public TelemetryGuiHandler(ITelemetryReceiver telemetryReceiver) {
            this.telemetryReceiver = telemetryReceiver ?? throw new ArgumentNullException(nameof(telemetryReceiver));
            guiChannel = Channel.CreateBounded<MeasurementReceivedEventArgs>(new BoundedChannelOptions(MAX_GUI_QUEUE_LENGTH) {
                AllowSynchronousContinuations = false,
                SingleReader = true,
                SingleWriter = false,
                FullMode = BoundedChannelFullMode.DropOldest
            });
            // Started without awaiting: the loop runs on its own until cts is cancelled and
            // reports errors only through the log.
            ReadGuiChannel();
        }

        public void Dispose() {
            disposeMutex.InvokeOnce(() => {
                cts.Cancel();
                cts.Dispose();
            });
        }

        /// <summary>
        /// With DropOldest the write completes without waiting for space; the token only matters if
        /// it is already cancelled.
        /// </summary>
        public Task Write(MeasurementReceivedEventArgs e, CancellationToken cancellationToken) {
            var writeTask = guiChannel.Writer.WriteAsync(e
                            , cancellationToken).AsTask();
            return writeTask;
        }

        private async void ReadGuiChannel() {
            try {
                while (!cts.IsCancellationRequested) {
                    try {
                        // Waits for at least one event, then drains all of them, so a burst
                        // becomes one update per sensor type and serial number.
                        await guiChannel.Reader.WaitToReadAsync(cts.Token).ConfigureAwait(false);
                        var drain = guiChannel.Reader.ReadAll();
                        var combinedMeasurements = drain.Combine();
                        foreach (var args in combinedMeasurements) {
                            // Builds a fresh args object from each merged batch before handing it
                            // on.
                            TelemetryUtilities.InvokeMeasurementReceived(telemetryReceiver, new MeasurementReceivedEventArgs(args.SerialNo, args.SensorType, args.Measurements));
                        }
                    } catch (OperationCanceledException) when (cts.IsCancellationRequested) {
                        log.Debug("Reading the GUI channel has been cancelled.");
                    } catch (Exception err) {
                        log.Error(m => m("An error occurred when processing measurements for screen updates."), err);
                    }
                }
            } catch (Exception err) {
                log.Error(m => m("An error occurred when processing measurements for screen updates. The read GUI channel loop has ended."), err);
            }
        }
    }
}
