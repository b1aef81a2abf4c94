/*
 * Reads JSON measurements for one sensor type from a stream and hands them to a callback in
 * batches. Each JSON object becomes the sensor type's measurement type, and collected items go out
 * when an array closes or enough of the stream has been read. Leftovers go out once more when
 * reading ends, normally or by an exception.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.Providers.IO;
using QualaNor.SensorTypes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Providers.Json
{
    public class JsonProvider : Provider
    {
        /// <summary>
        /// 100 * 1024 = 102400 units of stream position between size-triggered batches.
        /// </summary>
        private const int BATCH_SIZE_BYTES = 100 * 1024;
        private static ILogger log { get { return LogHelper.GetLogger<JsonProvider>(); } }
        public override string Name
        {
            get { return "JSON"; }
        }

        public override string DisplayName
        {
            get { return "JSON"; }
        }

        /// <summary>
        /// A sensor type is required because its MeasurementType decides what each JSON object is
        /// deserialized into.
        /// </summary>
        public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, SensorType sensorType = null)
        {
            if (sensorType == null)
            {
                throw new NotSupportedException("JsonProvider requires a sensortype to be set");
            }

            // SupportMultipleContent keeps reading past the first top-level value, so several
            // concatenated objects or arrays are all read.
            using (StreamWithPosition inputStream = new StreamWithPosition(stream))
            using (StreamReader streamReader = new StreamReader(inputStream))
            using (JsonTextReader reader = new JsonTextReader(streamReader)
            {
                SupportMultipleContent = true,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            })
            {
                var items = new List<Measurement>();
                // Stream position at the last hand-off, used to decide when the next batch is due.
                long charsprocessed = 0;

                try
                {
                    var serializer = new JsonSerializer();
                    while (await reader.ReadAsync().ConfigureAwait(false))
                    {
                        if (reader.TokenType == JsonToken.StartObject)
                        {
                            // Deserialize consumes the whole object, so its nested objects are not
                            // picked up again by the loop.
                            items.Add((Measurement)serializer.Deserialize(reader, sensorType.MeasurementType));
                        }

                        // With the last hand-off at position 0, a batch goes out once the position
                        // passes 102400, even in the middle of an array.
                        if (reader.TokenType == JsonToken.EndArray || (inputStream.Position - charsprocessed) > BATCH_SIZE_BYTES)
                        {
                            charsprocessed = inputStream.Position;

                            try
                            {
                                if (items.Any() && onMeasurementReceived != null)
                                {
                                    var eventargs = new MeasurementReceivedEventArgs(null, sensorType, items.ToArray());
                                    await onMeasurementReceived(eventargs).ConfigureAwait(false);
                                }
                            }
                            finally
                            {
                                // Clearing in finally stops items from a failed callback being
                                // sent again by the outer finally.
                                items.Clear();
                            }
                        }
                    }
                }
                finally
                {
                    // An exception from this callback replaces any exception already leaving the
                    // try block.
                    if (items.Any() && onMeasurementReceived != null)
                    {
                        var eventargs = new MeasurementReceivedEventArgs(null, sensorType, items.ToArray());
                        await onMeasurementReceived(eventargs).ConfigureAwait(false);
                    }
                }
            }
        }
    }
}
