/*
 * Buffers measurement packets for one outbound HTTP endpoint in three queues held in table storage
 * (regular, alarmed and failed) and forwards them to the endpoint's server. Write sorts incoming
 * measurements into the alarmed or regular queue by alarm state. StartProcessing loads the
 * endpoint settings, builds the HTTP client and runs ProcessQueue until it is cancelled.
 * ProcessQueue sends alarmed batches before regular ones and moves a batch to the failed queue
 * after repeated non-network errors. StopProcessing cancels the run through the shared
 * cancellationTokenSource field, and MoveFailedItems returns failed items to the queue they came
 * from.
 */
using Microsoft.Extensions.Logging;
using QualaNor.Client.Shared;
using QualaNor.Core.Authentication;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.Extensions;
using QualaNor.Providers;
using QualaNor.TableStorage;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers
{
    public class OutboundQueueProcessor : IDisposable
    {
        /// <summary>
        /// Number of send tries per batch in ProcessQueue; when the last try fails with a
        /// non-network error, the batch is copied to the failed queue.
        /// </summary>
        private const int MAX_ATTEMPTS = 3;
        /// <summary>
        /// Passed to ReadNextBatch, so each HTTP call carries at most this many queue items.
        /// </summary>
        private const int MAX_MEASUREMENTS_PER_SEND = 100;
        /// <summary>
        /// An expression-bodied property, so the logger is fetched again on each access rather than
        /// stored.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<OutboundQueueProcessor>();
        private readonly ITableStorage tableStorage;
        private readonly OutboundQueueReaderWriter outboundQueueReaderWriter;
        private readonly OutboundQueueReaderWriter alarmedOutboundQueueReaderWriter;
        private readonly OutboundQueueReaderWriter failedOutboundQueueReaderWriter;
        /// <summary>
        /// Non-null only while StartProcessing is running. StartProcessing and StopProcessing both
        /// read it as the "running" flag.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// The client, handler, content options and endpoint are set in StartProcessing before
        /// ProcessQueue runs and are cleared in its finally block.
        /// </summary>
        private SensorInterfaceClient2 client;
        private SocketsHttpHandler httpClientHandler;
        private HttpContentOptions httpContentOptions;
        private HttpOutboundEndpoint endpoint;


        public OutboundQueueProcessor(OutboundEndpoint outboundEndpoint, ITableStorage tableStorage)
        {
            OutboundEndpointId = outboundEndpoint.ID;
            // The three reader-writers share the storage and endpoint and differ only by queue
            // name; Signal matches the same three strings.
            outboundQueueReaderWriter = new OutboundQueueReaderWriter(tableStorage, outboundEndpoint, "OutboundQueue");
            alarmedOutboundQueueReaderWriter = new OutboundQueueReaderWriter(tableStorage, outboundEndpoint, "OutboundQueue_Alarmed");
            failedOutboundQueueReaderWriter = new OutboundQueueReaderWriter(tableStorage, outboundEndpoint, "OutboundQueue_Failed");
            this.tableStorage = tableStorage;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            StopProcessing();
        }

        public Guid OutboundEndpointId { get; }

        /// <summary>
        /// Any name other than the three queue names throws NotSupportedException instead of being
        /// ignored.
        /// </summary>
        public void Signal(string queueName)
        {
            switch (queueName)
            {
                case "OutboundQueue":
                    outboundQueueReaderWriter.Signal();
                    break;
                case "OutboundQueue_Alarmed":
                    alarmedOutboundQueueReaderWriter.Signal();
                    break;
                case "OutboundQueue_Failed":
                    failedOutboundQueueReaderWriter.Signal();
                    break;
                default:
                    throw new NotSupportedException($"Queue name {queueName} is not supported. Unable to signal.");
            }
        }

        /// <summary>
        /// Moves measurements from the failed queue to the regular queue for the endpoint.
        /// </summary>
        public async Task MoveFailedItems(CancellationToken cancellationToken)
        {
            OutboundQueueItem failedItem;
            // Runs until ReadNext returns null. Each item is written to its destination before it
            // is deleted from the failed queue, so a failure between the two steps leaves a copy
            // in both queues rather than losing it.
            while ((failedItem = await failedOutboundQueueReaderWriter.ReadNext(cancellationToken).ConfigureAwait(false)) != null)
            {
                var destinationReaderWriter = failedItem.IsAlarmed ? alarmedOutboundQueueReaderWriter : outboundQueueReaderWriter;

                await destinationReaderWriter.Write(new[] { failedItem }).ConfigureAwait(false);
                await failedOutboundQueueReaderWriter.Delete(failedItem ,cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns true only if every write it performs returns true.
        /// </summary>
        public async Task<bool> Write(MeasurementPacket handlerResult)
        {
            // Items that are not Measurement count as non-alarmed. An empty Measurements array
            // gives zero alarmed items, so the packet goes to the regular queue. For example, 5
            // measurements with 2 in alarm take the split branch: 2 go to the alarmed queue and 3
            // to the regular queue.
            var alarmedMeasurements = handlerResult.Measurements.Where(m => m is Measurement measurement && measurement.IsInAlarm()).ToArray();

            // no alarmed measurements
            if (alarmedMeasurements.Length == 0)
            {
                var success = await outboundQueueReaderWriter.Write(handlerResult, false).ConfigureAwait(false);
                return success;
            }

            // all measure are alarmed
            if (handlerResult.Measurements.Length == alarmedMeasurements.Length)
            {
                var success = await alarmedOutboundQueueReaderWriter.Write(handlerResult, true).ConfigureAwait(false);
                return success;
            }

            // some measurement are alarmed, not all
            else
            {
                var alarmedMeasurementPacket = new MeasurementPacket
                {
                    SensorID = handlerResult.SensorID,
                    HandlerInfo = handlerResult.HandlerInfo,
                    Measurements = alarmedMeasurements
                };

                var nonAlarmedHandlerResult = new MeasurementPacket
                {
                    SensorID = handlerResult.SensorID,
                    HandlerInfo = handlerResult.HandlerInfo,
                    Measurements = handlerResult.Measurements.Except(alarmedMeasurements).ToArray()
                };

                var success = await alarmedOutboundQueueReaderWriter.Write(alarmedMeasurementPacket, true).ConfigureAwait(false);
                // The &= operator does not short-circuit, so the regular write still runs when the
                // alarmed write returned false.
                success &= await outboundQueueReaderWriter.Write(nonAlarmedHandlerResult, false).ConfigureAwait(false);

                return success;
            }
        }

        /// <summary>
        /// Stops the processing of the outbound queue.
        /// </summary>
        public void StopProcessing()
        {
            // Copies the field into a local so that StartProcessing's finally block, which sets
            // the field to null, cannot null it between the check and Cancel.
            var cancellationSource = cancellationTokenSource;

            if (cancellationSource == null)
            {
                log.Warn("The process is not running. Unable to stop process.");
                return;
            }

            log.Debug("Stopping the process...");

            // Cancel only requests the stop. The running loop sees the request and clears the
            // shared state in its own finally block, possibly after this method has returned.
            cancellationSource.Cancel();

            log.Debug("Stopped the process.");
        }

        /// <summary>
        /// Starts the processing of the outbound queue process in an asynchronous method.
        /// The method continues to run until a call to <see cref="StopProcessing"/> or
        /// throws an unknown exception.
        /// </summary>
        public async void StartProcessing()
        {
            try
            {
                if (cancellationTokenSource != null)
                {
                    log.Warn("The process is already running. Unable to start process again.");
                    return;
                }

                using (var cts = new CancellationTokenSource())
                {
                    try
                    {
                        using (var dbContext = new CoreDbContext(AuthContext.FullSystemAccess))
                        {
                            // The endpoint must be an HttpOutboundEndpoint. Its ServerUrl and
                            // AccessToken feed the client and the content options below.
                            endpoint = dbContext.OutboundEndpoints.OfType<HttpOutboundEndpoint>().FindById(OutboundEndpointId);

                            // Cookies are off. Pooled connections are replaced after five minutes
                            // and closed after two minutes idle.
                            httpClientHandler = new SocketsHttpHandler
                            {
                                UseCookies = false,
                                PooledConnectionLifetime = TimeSpan.FromMinutes(5),
                                PooledConnectionIdleTimeout = TimeSpan.FromMinutes(2)
                            };

                            client = new SensorInterfaceClient2(httpClientHandler)
                            {
                                ServerHostUrl = endpoint.ServerUrl
                            };

                            httpContentOptions = new HttpContentOptions
                            {
                                ContentType = HttpContentType.Protobuf,
                                UseCompression = true,
                                Token = endpoint.AccessToken
                            };

                            // The field is set only after setup, so a StopProcessing call before
                            // this point finds null and only logs a warning.
                            cancellationTokenSource = cts;

                            log.Debug("Processing has started.");

                            await ProcessQueue(cts.Token).ConfigureAwait(false);

                            log.Debug("Processing has finished.");
                            return;
                        }
                    }
                    catch (OperationCanceledException) when (cts.IsCancellationRequested)
                    {
                        log.Debug("Processing the outbound queue has been cancelled. Processing has finished.");
                        return;
                    }
                    finally
                    {
                        cancellationTokenSource = null;
                        client = null;
                        endpoint = null;
                        httpContentOptions = null;
                        httpClientHandler?.Dispose();
                        httpClientHandler = null;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when processing the outbound queue. Processing has finished.", ex);
            }
        }

        private async Task ProcessQueue(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var t1 = alarmedOutboundQueueReaderWriter.WaitToReadAsync(cancellationToken);
                var t2 = outboundQueueReaderWriter.WaitToReadAsync(cancellationToken);

                // Waits on both queues at once and goes on as soon as either wait completes.
                var readyTask = await Task.WhenAny(t1, t2).ConfigureAwait(false);

                // A false result reads nothing; the outer loop checks cancellation and waits
                // again.
                if (await readyTask.ConfigureAwait(false) == true)
                {
                    OutboundQueueItem[] queueItems;

                    do
                    {
                        // The alarmed queue is read first in every batch, so regular items are
                        // sent only when no alarmed items are waiting.
                        var alarmedQueueItems = await alarmedOutboundQueueReaderWriter.ReadNextBatch(MAX_MEASUREMENTS_PER_SEND, cancellationToken).ConfigureAwait(false);
                        queueItems = alarmedQueueItems.Length != 0 ? alarmedQueueItems : await outboundQueueReaderWriter.ReadNextBatch(MAX_MEASUREMENTS_PER_SEND, cancellationToken).ConfigureAwait(false);

                        if (queueItems.Length != 0)
                        {
                            var firstQueueItem = queueItems[0];
                            // Records which queue the batch came from, so DeleteRange removes it
                            // from that queue.
                            var readerWriter = alarmedQueueItems.Length != 0 ? alarmedOutboundQueueReaderWriter : outboundQueueReaderWriter;

                            using (var dbContext = new CoreDbContext(AuthContext.FullSystemAccess))
                            {
                                // The sensor is looked up from the first item only. Every item in
                                // the batch is sent under that sensor's serial number and type,
                                // and its measurement is loaded by that sensor and the item's
                                // timestamp.
                                var sensor = dbContext.Sensors.FindById(firstQueueItem.SensorId);

                                // The lookups start together and are awaited together. Each result
                                // is cast to Measurement.
                                var entityTasks = queueItems.Select(item => tableStorage.Select(sensor, item.MeasurementTimestamp)).ToArray();
                                var entities = await Task.WhenAll(entityTasks).ConfigureAwait(false);
                                var measurements = Array.ConvertAll(entities, entity => (Measurement)entity);

                                var success = false;
                                var failedDueToNetwork = false;
                                var attemptCount = 0;

                                // Example: if tries 1 and 2 throw non-network errors and try 3
                                // succeeds, success is true and the batch is deleted. If try 3
                                // also throws a non-network error, the batch is first written to
                                // the failed queue and then deleted.
                                while (!success && attemptCount < MAX_ATTEMPTS)
                                {
                                    attemptCount += 1;
                                    // Reset on every try, so only the last try's outcome decides
                                    // whether the batch is deleted.
                                    failedDueToNetwork = false;

                                    try
                                    {
                                        // Setting the flag again on a retry changes nothing,
                                        // because it is combined with OR.
                                        MarkMeasurementsAsRemote(measurements);

                                        await client.ProcessMeasurements(sensor.SerialNo, sensor.SensorType, measurements, httpContentOptions, cancellationToken).ConfigureAwait(false);
                                        success = true;
                                    }
                                    catch (Exception ex) when (ex.IsTransientNetworkFailure())
                                    {
                                        log.Warn("Network failure detected while sending measurements. Leaving item in queue.", ex);
                                        failedDueToNetwork = true;
                                        // Starts the next try. If all three tries fail on the
                                        // network, failedDueToNetwork stays true and the batch
                                        // remains in its source queue.
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Earlier non-network failures are retried at once, with
                                        // no delay and no logging.
                                        if (attemptCount == MAX_ATTEMPTS)
                                        {
                                            foreach (var item in queueItems)
                                                item.FailureReason = ex.Message;

                                            await failedOutboundQueueReaderWriter.Write(queueItems).ConfigureAwait(false);
                                            log.Error("Failed to send, moved to fail queue.", ex);
                                        }
                                    }
                                }

                                // The batch is deleted after a successful send, or after it was
                                // copied to the failed queue. If the last attempt failed on the
                                // network, it is kept in its source queue.
                                if (!failedDueToNetwork)
                                    await readerWriter.DeleteRange(queueItems, cancellationToken).ConfigureAwait(false);
                            }
                        }
                    }
                    while (queueItems.Length != 0 && !cancellationToken.IsCancellationRequested);
                }
            }
        }

        /// <summary>
        /// Skips a null array and null entries. The ReceivedFromDevice flag is ORed in, so other
        /// Kind bits are kept.
        /// </summary>
        internal static void MarkMeasurementsAsRemote(Measurement[] measurements)
        {
            if (measurements == null)
                return;

            foreach (var measurement in measurements.Where(m => m != null))
            {
                measurement.Kind |= MeasurementKind.ReceivedFromDevice;
            }
        }
    }
}
