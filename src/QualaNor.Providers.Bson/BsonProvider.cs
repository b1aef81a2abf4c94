/*
 * Reads a BSON stream whose root is an array of measurement documents and turns each object into
 * the sensor type's measurement type. The measurements are passed in batches to an async callback.
 * A batch is sent when the array ends or when the input position has moved more than the byte
 * limit since the last send. The outer finally sends any leftover items even if reading throws or
 * is cancelled. Stopwatch laps for each phase are collected and logged at trace level at the end.
 */
using Sylenix.Logging;

using Microsoft.Extensions.Logging;

using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

using QualaNor.Providers.IO;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Providers.Bson
{
    public class BsonProvider : Provider
    {
        /// <summary>
        /// The batch limit is 104,857,600 bytes of input consumed, not a count of items.
        /// </summary>
        const int batchsizebytes = 1024 * 1024 * 100;

        static ILogger log => LogHelper.GetLogger<BsonProvider>();

        public override string Name => "BSON";

        public override string DisplayName => "BSON";

        public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, QualaNor.SensorTypes.SensorType sensorType = null)
        {
            var sw = Stopwatch.StartNew();
            var elapsed = new List<long>();

            var serializer = new JsonSerializer();
            using (StreamWithPosition inputStream = new StreamWithPosition(stream))
            {
                // ReadRootValueAsArray makes the root document read as an array, so its closing
                // token arrives as EndArray and triggers the final in-loop flush.
                using (var streamReader = new BsonDataReader(inputStream) { DateTimeKindHandling = DateTimeKind.Utc, ReadRootValueAsArray = true, SupportMultipleContent = true })
                {
                    elapsed.Add(sw.ElapsedMilliseconds); sw.Restart();

                    var items = new List<Measurement>();

                    var charsprocessed = 0L;
                    try
                    {
                        while (await streamReader.ReadAsync(cancellationToken).ConfigureAwait(false))
                        {
                            if (streamReader.TokenType == JsonToken.StartObject)
                            {
                                elapsed.Add(sw.ElapsedMilliseconds); sw.Restart();
                                // Deserialize consumes the whole object, so the reader is left on
                                // that object's EndObject token for the check below.
                                items.Add((Measurement)serializer.Deserialize(streamReader, sensorType.MeasurementType));
                                elapsed.Add(sw.ElapsedMilliseconds); sw.Restart();
                            }

                            // For example, if the last flush was at position 0, a flush happens
                            // once Position exceeds 104,857,600, even in the middle of the array.
                            if (streamReader.TokenType == JsonToken.EndArray || inputStream.Position - charsprocessed > batchsizebytes)
                            {
                                elapsed.Add(sw.ElapsedMilliseconds); sw.Restart();
                                // The baseline moves on every flush, even when nothing is sent.
                                charsprocessed = inputStream.Position;

                                try
                                {
                                    if (items.Any() && onMeasurementReceived != null)
                                    {
                                        elapsed.Add(sw.ElapsedMilliseconds); sw.Restart();
                                        var eventargs = new MeasurementReceivedEventArgs(null, sensorType, items.ToArray());

                                        elapsed.Add(sw.ElapsedMilliseconds); sw.Restart();
                                        await onMeasurementReceived(eventargs).ConfigureAwait(false);
                                        elapsed.Add(sw.ElapsedMilliseconds); sw.Restart();
                                    }
                                }
                                finally
                                {
                                    // Clearing here stops the outer finally from sending the same
                                    // items again if the callback throws.
                                    items.Clear();
                                }
                                elapsed.Add(sw.ElapsedMilliseconds); sw.Restart();
                            }
                        }
                    }
                    finally
                    {
                        // Items read since the last flush are still delivered when the loop ends
                        // early because of an exception or cancellation.
                        if (items.Any() && onMeasurementReceived != null)
                        {
                            var eventargs = new MeasurementReceivedEventArgs(null, sensorType, items.ToArray());
                            await onMeasurementReceived(eventargs).ConfigureAwait(false);
                        }
                    }
                }
            }

            elapsed.Add(sw.ElapsedMilliseconds); sw.Restart();

            log.Trace(m => m("BSON deserialize finished. ({0})", string.Join(", ", elapsed)));
        }
    }
}
