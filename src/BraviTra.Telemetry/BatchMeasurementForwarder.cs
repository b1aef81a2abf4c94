/*
 * Queues measurement batches from any number of writers into an unbounded single-reader channel
 * and forwards them to a server through one SensorInterfaceClient2. The constructor starts
 * ReadForwardChannel at once. That loop waits for data and for the optional minimum interval,
 * drains everything queued, merges it per sensor type and serial number with Combine, and sends up
 * to ten merged batches in parallel. ProcessMeasurements is the write side, and WaitForComplete
 * closes the channel and waits for the loop to finish. Dispose cancels the loop and nulls the
 * client, which also makes IsForwarding false.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Telemetry.Extensions;
using BraviTra.Telemetry.Interfaces;
using QualaNor.Client.Shared;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Observable.Models;
using QualaNor.Providers;
using BraviTra.Telemetry.RssiAveraging;



namespace BraviTra.Telemetry {
    public class BatchMeasurementForwarder : IDisposable {
        /// <summary>
        /// Chunk size for sending: with 25 merged batches the loop sends 10, waits for all of them,
        /// then sends 10 more, then 5.
        /// </summary>
        private const int MAX_PARALLEL_REQUESTS = 10;

        private static ILogger log => LogHelper.GetLogger<BatchMeasurementForwarder>();
        private SensorInterfaceClient2 client;
        private readonly ITelemetryAppState telemetryAppState;
        private readonly string sourceName;
        private HttpContentOptions httpContentOptions;
        private readonly TimeSpan? minimumInterval;
        private readonly Task forwardTask;
        private readonly Channel<MeasurementReceivedEventArgs> forwardChannel;
        private readonly CancellationTokenSource cts;
        /// <summary>
        /// Holds the last error message seen per "SensorType/SerialNo" key, so a repeated failure
        /// can be logged at Debug instead of Error.
        /// </summary>
        private readonly ThreadSafeDictionary<string, string> previousErrorMessages;

        public BatchMeasurementForwarder(string serverHostUrl, ITelemetryAppState telemetryAppState, TimeSpan? minimumInterval = null, string sourceName = null) {
            this.telemetryAppState = telemetryAppState;
            this.sourceName = sourceName;
            cts = new CancellationTokenSource();
            previousErrorMessages = new ThreadSafeDictionary<string, string>();
            // Unbounded, so writes never wait for space. A single reader matches the one
            // ReadForwardChannel loop, while several callers may write.
            forwardChannel = Channel.CreateUnbounded<MeasurementReceivedEventArgs>(new UnboundedChannelOptions {
                AllowSynchronousContinuations = false,
                SingleReader = true,
                SingleWriter = false,
            });
            // The handler checks the server certificate with a callback built from the app state's
            // ServerThumbprint.
            client = new SensorInterfaceClient2(new HttpClientHandler {
                ServerCertificateCustomValidationCallback = HttpHelper.ServerCertificateCustomValidationCallback(telemetryAppState.ServerThumbprint),
            }) {
                ServerHostUrl = serverHostUrl,
            };
            // Shared by every send: JSON bodies, compressed, carrying the app state's access token
            // as read at construction.
            httpContentOptions = new HttpContentOptions {
                ContentType = HttpContentType.Json,
                UseCompression = true,
                Token = telemetryAppState.AccessToken
            };
            client.Progress += Client_Progress;
            this.minimumInterval = minimumInterval;
            // Must stay last: the loop reads IsForwarding and minimumInterval on its first pass,
            // so the client and the interval have to be set before it starts.
            forwardTask = ReadForwardChannel();
        }

        public void Dispose() {
            // Cancels and disposes the source only once; a second Dispose skips this step.
            if (!cts.IsCancellationRequested) {
                cts.Cancel();
                cts.Dispose();
            }
            if (client != null) {
                client.Progress -= Client_Progress;
            }
            // Nulling the client makes IsForwarding false, which ends the read loop at its next
            // check and makes ProcessMeasurements drop further input.
            client = null;
        }

        public bool IsForwarding => client != null;
        public string ServerHostUrl => client?.ServerHostUrl;

        public async Task ProcessMeasurements(MeasurementReceivedEventArgs e, CancellationToken token) {
            if (cts.IsCancellationRequested) {
                return;
            }
            // Linked so that either this forwarder's disposal or the caller's token stops the
            // write.
            using var linkedToken = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, token);
            if (!linkedToken.IsCancellationRequested
                    && IsForwarding
                    && e.Measurements.Any()) {
                await forwardChannel.Writer.WriteAsync(e, linkedToken.Token).AsTask().ConfigureAwait(false);
            }
        }

        public async Task WaitForComplete(CancellationToken token) {
            // Marks the channel as taking no more writes; Reader.Completion then completes once
            // the loop has read every queued item.
            forwardChannel.Writer.TryComplete();
            await forwardChannel.Reader.Completion.WithCancellation(token).ConfigureAwait(false);
            // Awaiting the loop as well makes sure the last sends have finished, not only that the
            // channel is empty.
            await forwardTask.ConfigureAwait(false);
        }

        private async Task ReadForwardChannel() {
            try {
                while (!cts.IsCancellationRequested
                        && IsForwarding
                        && !forwardChannel.Reader.Completion.IsCompleted) {
                    try {
                        // Awaiting both the delay and readable data allows at most one pass per
                        // interval. With one second, everything arriving within that second goes
                        // out in one drain. Without an interval, the pass starts as soon as data
                        // is readable.
                        var delayTask = minimumInterval.HasValue ? Task.Delay(minimumInterval.Value, cts.Token)
                            : Task.CompletedTask;
                        var waitReadTask = forwardChannel.Reader.WaitToReadAsync(cts.Token).AsTask();
                        await Task.WhenAll(delayTask, waitReadTask).ConfigureAwait(false);

                        // Captured once, so Dispose nulling the client in the middle of a pass
                        // cannot change which client this pass uses.
                        var safeClient = client;
                        var drain = forwardChannel.Reader.ReadAll();
                        // Merging leaves one request per sensor type and serial number: three
                        // events for one sensor in a drain become one send.
                        var combinedMeasurements = drain.Combine();
                        foreach (var combinedMeasurement in combinedMeasurements.Chunk(MAX_PARALLEL_REQUESTS)) {
                            var tasks = combinedMeasurement.Select(async e => {
                                try {
                                    if (safeClient != null) {
                                        // Sends use CancellationToken.None, so a send already
                                        // started runs to its end even after Dispose.
                                        await safeClient.ProcessMeasurements(
                                                e.SerialNo
                                                , e.SensorType
                                                , e.Measurements
                                                , httpContentOptions
                                                , CancellationToken.None
                                                ).ConfigureAwait(false);
                                    }
                                } catch (Exception err) {
                                    string key = $"{e?.SensorType}/{e?.SerialNo}";
                                    // An Error entry is written only when the message differs from
                                    // the last one stored for this key. The same message again is
                                    // logged at Debug.
                                    if (!err.Message.Equals(previousErrorMessages[key])) {
                                        log.Error(m => m("Unable to send {0} measurement data to server '{1}' from {2}.", key, safeClient?.ServerHostUrl, sourceName), err);
                                    } else {
                                        log.Debug(m => m("(repeat) Unable to send {0} measurement data to server '{1}' from {2}. {3}", key, safeClient?.ServerHostUrl, sourceName, err.Message));
                                    }
                                    previousErrorMessages[key] = err.Message;
                                }
                            });
                            await Task.WhenAll(tasks).ConfigureAwait(false);
                        }
                    } catch (Exception err) {
                        log.Error(m => m("An error occurred when processing measurements for server updates from {0}.", sourceName), err);
                        // A failed pass is logged and the loop tries again, ending only when the
                        // loop conditions no longer hold.
                        continue;
                    }
                }
            } catch (TaskCanceledException) { } catch (Exception err) {
                log.Error(m => m("An error occurred when processing measurements for server updates from {0}.", sourceName), err);
            }
        }

        private void Client_Progress(object sender, MessageProcessorProgressEventArgs e) {
            // The singular text has no {0} placeholder, so a single measurement is logged without
            // its count.
            log.Debug(m => m(e.ProcessedMeasurements.Length == 1 ? "A measurement has been sent to '{1}'." : "{0} measurements have been sent to '{1}'."
                            , e.ProcessedMeasurements.Length, ((SensorInterfaceClient2)sender).ServerHostUrl));
        }
    }
}
