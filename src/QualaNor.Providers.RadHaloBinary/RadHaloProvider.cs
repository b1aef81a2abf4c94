/*
 * Reads a framed binary byte stream, turns its payloads into measurements, answers XML pings and
 * acknowledges decoded messages. Deserialize runs a three-state machine over single bytes: six
 * consecutive 0xAA bytes form the header, the next byte is ignored, and the byte after that holds
 * compression flags. A big-endian 32-bit device id and payload length follow, read through
 * StreamHelper. The payload is optionally gunzipped, then either parsed as XML for a Ping/Pong
 * exchange or handed to RadHaloBinaryDecoder. Isotope-id messages seed a static per-device cache
 * that later dose, count and state-of-health messages build on, so those need an earlier
 * isotope-id message from the same device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using Sylenix.CS.Universal.Converters;
using Microsoft.Extensions.Options;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadHalo;
using Sylenix;
using Sylenix.Linq;

namespace QualaNor.Providers.RadHaloBinary
{
    public class RadHaloProvider : Provider
    {
        /// <summary>
        /// Static, so it is shared by every provider instance and every stream being deserialized.
        /// It is keyed by the uint device id, and each value holds that device's last forwarded
        /// measurement.
        /// </summary>
        private static readonly IMemoryCache SensorCache = new MemoryCache(
            Options.Create(new MemoryCacheOptions()));
        /// <summary>
        /// Set as an expiry relative to now. Once a device's last forwarded measurement is older
        /// than 30 minutes, its cached base is gone and its dose or state-of-health updates are
        /// dropped until a new isotope-id message arrives.
        /// </summary>
        private static readonly TimeSpan SensorCacheMaxAge = TimeSpan.FromMinutes(30);
        /// <summary>
        /// Starts at the first non-header byte. It only fires when a further non-header byte
        /// arrives after it has elapsed, and any 0xAA byte restarts it.
        /// </summary>
        private static readonly TimeSpan VALID_DATA_TIMEOUT = TimeSpan.FromSeconds(30);
        /// <summary>
        /// A 1,048,576-byte cap on both the declared payload length and the gunzipped size. It also
        /// keeps the (int)dataLength cast in the read loop in range.
        /// </summary>
        private const uint MAX_PACKET_LENGTH = 1 << 20;
        /// <summary>
        /// Single throws unless exactly one listed sensor type has RadHaloMeasurement as its
        /// measurement type, which would make this class fail to initialize.
        /// </summary>
        private static readonly SensorType RADHALO_SENSOR_TYPE = new RadHaloSensorType().SensorTypes.Single(
            m => m.MeasurementType == typeof(RadHaloMeasurement));
        /// <summary>
        /// Counted in hex characters at two per byte, so the log keeps the most recent 50 stray
        /// bytes.
        /// </summary>
        private const int MAX_BADDATALOG_BYTES = 100;
        
        private static ILogger log => LogHelper.GetLogger<RadHaloProvider>();

        public override string Name => "RadHaloBinary";

        public override string DisplayName => "RadHalo Binary";

        /// <summary>
        /// Reads one byte at a time until the stream ends or the token is cancelled. Any error in
        /// one packet is logged by the catch below and the loop carries on with the next byte. The
        /// only exceptions that escape are the null-stream check, the no-header timeout (which is
        /// logged, then rethrown), and cancellation or failure of the outer read.
        /// </summary>
        public override async Task Deserialize(Stream stream,
            Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken,
            SensorType sensorType = null)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            var buffer = new byte[1];
            var dataState = BinaryPacketState.header;
            var badDataLog = new StringBuilder();
            // Counts consecutive 0xAA bytes; any other byte seen while hunting for the header
            // resets it to zero.
            int headerCount = 0;
            CancellationTokenSource validDataTimeout = null;

            // This read sits outside the try, so cancellation or a stream failure here ends the
            // method instead of being logged and skipped. A zero-byte read ends the loop normally.
            while (await stream.ReadAsync(buffer, 0, 1, cancellationToken).ConfigureAwait(false) != 0)
            {
                try
                {
                    switch (dataState)
                    {
                        case BinaryPacketState.header:
                            if (buffer[0] == 0xAA)
                            {
                                headerCount++;
                                if (headerCount == 6)
                                {
                                    // With seven 0xAA bytes in a row, the seventh is taken as the
                                    // ignored byte that follows the header.
                                    headerCount = 0;
                                    dataState = BinaryPacketState.encryption;
                                }
                                // Every header byte resets the bad-data log and the timeout. A
                                // partial header, such as three 0xAA bytes followed by garbage,
                                // therefore also restarts the window.
                                badDataLog.Clear();
                                validDataTimeout = null;
                                continue;
                            }

                            headerCount = 0;
                            if (badDataLog.Length >= MAX_BADDATALOG_BYTES)
                            {
                                // Dropping the two oldest characters before appending two keeps
                                // the log at 100 characters once it is full.
                                badDataLog.Remove(0, 2);
                            }
                            badDataLog.Append(buffer[0].ToString("X2"));

                            // If we're getting crap data without a header for too long, we're concerned about the state of the system that reads data. This might cause a cancellation to be triggered.
                            validDataTimeout = validDataTimeout ?? new CancellationTokenSource(VALID_DATA_TIMEOUT);
                            if (validDataTimeout.Token.IsCancellationRequested)
                            {
                                throw new TaskCanceledException($"{nameof(RadHaloProvider)}, timeout ({VALID_DATA_TIMEOUT}) waiting for valid RadHalo data. Recent data: {badDataLog}");
                            }
                            continue;

                        // The byte after the header is consumed and ignored.
                        case BinaryPacketState.encryption:
                            dataState = BinaryPacketState.compression;
                            continue;

                        case BinaryPacketState.compression:
                            // Reset first so that every exit from this packet, including an
                            // exception caught below, resumes by hunting for the next header.
                            dataState = BinaryPacketState.header;
                            var compressionFlags = buffer[0];
                            // Example: the bytes 00 00 00 2A 00 00 01 00 after the flags give
                            // device id 42 and a 256-byte payload. A truncated stream makes these
                            // reads throw EndOfStreamException, which the catch logs.
                            var deviceId = await StreamHelper.ReadUInt32(stream).ConfigureAwait(false);
                            var dataLength = await StreamHelper.ReadUInt32(stream).ConfigureAwait(false);
                            if (dataLength == 0)
                            {
                                log.Warn(m => m("Data length is zero for sensor {0}/{1}. Unable to read message.", RADHALO_SENSOR_TYPE, deviceId));
                                continue;
                            }
                            if (dataLength > MAX_PACKET_LENGTH)
                            {
                                log.Warn(m => m("Data length ({0}) or message received exceeded maximum packet length ({1}) for sensor {2}/{3}.", dataLength, MAX_PACKET_LENGTH, RADHALO_SENSOR_TYPE, deviceId));
                                // The oversized payload is not skipped, so its bytes are then
                                // scanned for the next header.
                                continue;
                            }

                            var datablock = new byte[dataLength];

                            var offset = 0;
                            int length;
                            // ReadAsync may return fewer bytes than requested, so this loops until
                            // the block is full or the stream ends.
                            do
                            {
                                length = await stream.ReadAsync(datablock, offset, (int)dataLength - offset, cancellationToken).ConfigureAwait(false);
                                offset += length;
                            } while ((offset < dataLength) && (length != 0));

                            // A zero-byte read means the stream ended mid-payload. The partial
                            // packet is discarded, and the next outer read ends the loop.
                            if (length == 0)
                            {
                                continue;
                            }

                            if ((compressionFlags & 1) == 1) // Peek at the compression flags to determine if the message is compressed
                            {
                                using (var input = new MemoryStream(datablock))
                                using (var gzip = new GZipStream(input, CompressionMode.Decompress))
                                using (var output = new MemoryStream())
                                {
                                    // Decompresses in 80 KiB chunks and checks the running total
                                    // before each write. Example: with 1,000,000 bytes written, an
                                    // 81,920-byte chunk would give 1,081,920 > 1,048,576, so the
                                    // packet is dropped.
                                    var chunk = new byte[81920];
                                    var exceeded = false;
                                    int read;
                                    while ((read = gzip.Read(chunk, 0, chunk.Length)) > 0)
                                    {
                                        if (output.Length + read > MAX_PACKET_LENGTH)
                                        {
                                            exceeded = true;
                                            break;
                                        }
                                        output.Write(chunk, 0, read);
                                    }

                                    if (exceeded)
                                    {
                                        log.Warn(m => m("Decompressed message exceeded maximum packet length ({0}) for sensor {1}/{2}.", MAX_PACKET_LENGTH, RADHALO_SENSOR_TYPE, deviceId));
                                        continue;
                                    }

                                    // From here on, datablock holds the decompressed payload,
                                    // which the checks and logs below use.
                                    datablock = output.ToArray();
                                }
                            }

                            if (datablock[0] == 0x3C) // A message that starts with the "<" character indicates an unencrypted XML message
                            {
                                // XMLs with a root node of "Ping" require a "Pong" response, to keep connections alive
                                var message = Encoding.UTF8.GetString(datablock);
                                var document = new XmlDocument();
                                // A null resolver stops DTDs or external entities referenced by
                                // the message from being fetched.
                                document.XmlResolver = null;
                                document.LoadXml(message);
                                // XML messages other than Ping are dropped without an
                                // acknowledgement; a LoadXml parse failure goes to the outer
                                // catch.
                                if (document.DocumentElement.Name != "Ping")
                                {
                                    continue;
                                }

                                // Any failure here is logged by the outer catch, not by the
                                // acknowledgement handler below.
                                await stream.SendPong(document, deviceId).ConfigureAwait(false);
                            }
                            else
                            {
                                var radHaloMessage = await RadHaloBinaryDecoder.GetMessage(datablock).ConfigureAwait(false);
                                if (radHaloMessage?.IsValid ?? false)
                                {
                                    log.Debug(m => m("A '{0}' message was received from {1}/{2}.", radHaloMessage.MessageType.ToDisplayString(), RADHALO_SENSOR_TYPE, deviceId));

                                    // For an unseen device, this stores an entry with no
                                    // measurement and no expiry. Its Measurement stays null until
                                    // an isotope-id message replaces the entry.
                                    var sensor = SensorCache.GetOrCreate(deviceId, (entry) => new SensorCacheEntry { DeviceId = deviceId });

                                    RadHaloMeasurement measurement;
                                    switch (radHaloMessage.MessageType)
                                    {
                                        case RadHaloMessageType.IsotopeId:
                                            measurement = radHaloMessage.Data.CreateMeasurement();
                                            break;
                                        case RadHaloMessageType.DoseAndCounts:
                                        case RadHaloMessageType.StateOfHealth:
                                            // These message types only update fields, so they need
                                            // a cached base measurement from an earlier isotope-id
                                            // message.
                                            if (sensor.Measurement == null)
                                            {
                                                log.Warn(m => m("A '{0}' message was received for {1}/{2}, but it's not possible to process the update because there isn't a measurement in the cache.", radHaloMessage.MessageType.ToDisplayString(), RADHALO_SENSOR_TYPE, deviceId));
                                                measurement = null;
                                                break;
                                            }

                                            // The update is applied to the value returned by Copy,
                                            // and that result replaces the cache entry below.
                                            var measurementCopy = sensor.Measurement.Copy();
                                            if (radHaloMessage.MessageType == RadHaloMessageType.StateOfHealth)
                                            {
                                                measurementCopy.UpdateStateOfHealth(radHaloMessage.Data);
                                            }
                                            else
                                            {
                                                measurementCopy.UpdateDoseRate(radHaloMessage.Data);
                                            }
                                            measurement = measurementCopy;
                                            break;
                                        default:
                                            log.Warn(m => m("'{0}' messages are not supported.", radHaloMessage.MessageType.ToDisplayString()));
                                            measurement = null;
                                            break;
                                    }

                                    if (measurement != null)
                                    {
                                        // NaN values are only reported; the measurement is still
                                        // cached and forwarded.
                                        IEnumerable<KeyValuePair<string, double>> nanCandidates = new Dictionary<string, double>
                                        {
                                            { "NeutronCounts", measurement.NeutronCounts },
                                            { "McaCounts", measurement.McaCounts },
                                            { "GammaCounts", measurement.GammaCounts },
                                            { "DoseRate", measurement.DoseRate},
                                        };
                                        var nanValues = nanCandidates.Where(m => double.IsNaN(m.Value)).Select(m => m.Key);
                                        if (nanValues.Any())
                                        {
                                            log.Warn(m => m("NaN values have been detected for {0} on a RadHalo measurement for {1}/{2}.", nanValues.StringJoin(", ", " & "), RADHALO_SENSOR_TYPE, deviceId), new InvalidDataException(HexConverter.ToString(datablock)));
                                        }

                                        // A new entry is stored instead of changing the one
                                        // fetched above, and Set restarts its 30-minute expiry.
                                        sensor = new SensorCacheEntry
                                        {
                                            DeviceId = deviceId,
                                            Measurement = measurement,
                                        };
                                        SensorCache.Set(deviceId, sensor, SensorCacheMaxAge);

                                        var args = new MeasurementReceivedEventArgs(deviceId.ToString(), RADHALO_SENSOR_TYPE, new Measurement[] { measurement });
                                        // If the callback throws, the outer catch logs it and the
                                        // acknowledgement below is not sent.
                                        await onMeasurementReceived(args).ConfigureAwait(false);
                                    }

                                    // Every valid message is acknowledged, including ones dropped
                                    // for an unsupported type or a missing cached base. A failed
                                    // send is only logged.
                                    try
                                    {
                                        await stream.SendAcknowledgement(radHaloMessage).ConfigureAwait(false);
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Warn(m => m("Unable to send acknowledgement of measurement packet receipt to remote host for sensor {0}/{1}.", RADHALO_SENSOR_TYPE, deviceId), ex);
                                    }
                                }
                                else
                                {
                                    log.Warn(m => m("An invalid message was received from {0}/{1}.", RADHALO_SENSOR_TYPE, deviceId), new InvalidDataException(HexConverter.ToString(datablock)));
                                }
                            }
                            continue;
                    }
                }
                catch (Exception ex)
                {
                    log.Warn(m => m("An error occurred when getting a message using the RadHalo provider. The data state at the time of the error was '{0}'.", dataState.ToDisplayString()), ex);
                    // Only the no-header timeout is rethrown, recognized by validDataTimeout being
                    // cancelled. Any other TaskCanceledException, such as one from the payload
                    // read, is logged and the loop continues.
                    if (ex is TaskCanceledException && (validDataTimeout?.IsCancellationRequested ?? false))
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Which framing byte the next single-byte read is expected to be; the payload itself is
        /// read inside the compression case.
        /// </summary>
        private enum BinaryPacketState
        {
            header,
            encryption,
            compression,
        }
    }
}
