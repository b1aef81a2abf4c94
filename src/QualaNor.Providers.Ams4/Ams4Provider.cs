/*
 * Scans a byte stream for AMS4 frames and turns each current-data frame into an Ams4Measurement
 * passed to a callback. A three-byte sliding window is matched against a sync pattern; on a hit,
 * 54 more bytes are read and joined to the window into one 57-byte buffer. BinarySerializer
 * decodes that buffer into an Ams4Frame, with the CRC attribute on the frame covering the message.
 * The code copies the readings and decodes the status bits. Subclasses can change the result type
 * through the SensorType and CreateMeasurement overrides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.Providers.Ams4.Internal;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Ams4;

namespace QualaNor.Providers.Ams4
{
    public class Ams4Provider : Provider
    {
        /// <summary>
        /// Reused for every frame; its 54 bytes are the 52 data bytes plus the 2 checksum bytes
        /// that follow the 3-byte window, giving 57 in all.
        /// </summary>
        private readonly byte[] readBuffer = new byte[54];

        private const int HEADER_LENGTH = 3;
        private const int MEASUREMENT_DATA_LENGTH = 52;
        private const int CRC_LENGTH = 2;
        private const int SEARCH_BUFFER_LENGTH = 3;
        private const int BUFFER_LENGTH = 57;
        /// <summary>
        /// Compared with the second and third window bytes, which fall on the Length and FrameType
        /// fields of Ams4Message, so 0x01 selects CurrentData frames.
        /// </summary>
        private static readonly byte[] MESSAGE_SEARCH = { 0x37, 0x01 };

        public override string Name => "Ams4";

        public override string DisplayName => "AMS4";

        private static ILogger log => LogHelper.GetLogger<Ams4Provider>();

        /// <summary>
        /// Builds a new Ams4SensorType on each access, and Single throws unless exactly one entry
        /// has Ams4Measurement as its measurement type.
        /// </summary>
        protected virtual SensorType SensorType => new Ams4SensorType().SensorTypes.Single(m => m.MeasurementType == typeof(Ams4Measurement));

        /// <summary>
        /// Overridable hook so a subclass can return a derived measurement that the mapping below
        /// still fills.
        /// </summary>
        protected virtual Ams4Measurement CreateMeasurement()
        {
            return new Ams4Measurement();
        }

        /// <summary>
        /// Reads one byte at a time until the sync pattern appears, then decodes the 57-byte
        /// frame it starts and searches again, since every frame carries its own header.
        /// </summary>
        public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, 
            CancellationToken cancellationToken, SensorType sensorType = null)
        {
            var buffer = new byte[1];
            var messageTest = new Queue<byte>(SEARCH_BUFFER_LENGTH);
            // Reading one byte at a time lets the window advance by a single byte, so a frame
            // starting at any offset is found; the loop ends when ReadAsync returns 0 at end of
            // stream.
            while ((await stream.ReadAsync(buffer, 0, 1, cancellationToken).ConfigureAwait(false)) != 0)
            {
                // Drops the oldest byte so the window never holds more than three; with fewer than
                // three, Skip(1).Take(2) yields under two bytes and cannot match.
                if (messageTest.Count >= SEARCH_BUFFER_LENGTH)
                {
                    messageTest.Dequeue();
                }
                messageTest.Enqueue(buffer[0]);
                if (messageTest.Skip(1).Take(2).SequenceEqual(MESSAGE_SEARCH))
                {
                    Microsoft.Extensions.Logging.ILoggerExtensions.Trace(log, new Action<ILoggerExtensions.LogDelegate>(m => { m("Detected AMS4 data message"); }));

                    // The search-buffer+remainder of the message must be 57 bytes.
                    if ((await stream.ReadBytesAsync(readBuffer, readBuffer.Length, cancellationToken).ConfigureAwait(false)))
                    {
                        // Any exception in decoding, mapping or the callback is caught below and
                        // logged, so one bad frame does not end the read loop.
                        try
                        {
                            // Get the message buffer by combining the search-buffer with the remainder of the message
                            var readData = messageTest.ToArray().Concat(readBuffer).ToArray();

                            // Deserialize the message buffer
                            var frame = new BinarySerialization.BinarySerializer().Deserialize<Ams4Frame>(readData);

                            // NOTE: Any execption here (following serialization) may indicate a crc mismatch.
                            // If so, the length of the message buffer may be off and therefor may be missing
                            // bytes of the actual message or may additionally include bytes that are not part
                            // of the actual message. Unfortunately, we cannot determine which and any exception
                            // is simply all that we can say.

                            if (frame != null)
                            {
                                Microsoft.Extensions.Logging.ILoggerExtensions.Trace(log, new Action<ILoggerExtensions.LogDelegate>(m => { m("Received frame: {0}", JsonConvert.SerializeObject(frame)); }));

                                // Frames whose payload is not Ams4MeasurementData are passed over
                                // without output.
                                if (frame.Message.Data is Ams4MeasurementData ams4Data)
                                {
                                    var now = DateTime.UtcNow;

                                    // QualaNor measurement
                                    var measurement = CreateMeasurement();
                                    measurement.SlowAlarmConcentration = ams4Data.SlowAlarmConcentration;
                                    measurement.FractionofDac = ams4Data.FractionofDac;
                                    measurement.TotalFlowVolume = ams4Data.TotalFlowVolume;
                                    measurement.CurrentFlowRate = ams4Data.CurrentFlowRate;
                                    measurement.FastAlarmConcentration = ams4Data.FastAlarmConcentration;
                                    measurement.NetBeta = ams4Data.NetBeta;
                                    measurement.MinSlowDetectableConcentration = ams4Data.MinSlowDetectableConcentration;
                                    measurement.MinFastDetectableConcentration = ams4Data.MinFastDetectableConcentration;
                                    measurement.MinBetaDetectableCountRate = ams4Data.MinBetaDetectableCountRate;
                                    measurement.DacHours = ams4Data.DacHours;
                                    measurement.StackReleaseRate = ams4Data.StackReleaseRate;
                                    measurement.TotalElapsedTime = ams4Data.TotalElapsedTime;
                                    // The timestamp is the time of receipt in UTC, not a time
                                    // taken from the frame.
                                    measurement.Timestamp = now;

                                    // Instrument status bytes.
                                    // Decodes general status/alarm messages
                                    measurement.DetectorFailAlarm = (ams4Data.InstrumentStatusByte0 & 0x01) != 0;
                                    measurement.FlowFailLowAlarm = (ams4Data.InstrumentStatusByte0 & 0x02) != 0;
                                    measurement.FlowFailHighAlarm = (ams4Data.InstrumentStatusByte0 & 0x04) != 0;
                                    measurement.BetaFailLowAlarm = (ams4Data.InstrumentStatusByte0 & 0x08) != 0;
                                    measurement.BetaFailHighAlarm = (ams4Data.InstrumentStatusByte0 & 0x10) != 0;
                                    measurement.FilterDoorOpenFailAlarm = (ams4Data.InstrumentStatusByte0 & 0x20) != 0;
                                    measurement.CalibrateModeAlarm = (ams4Data.InstrumentStatusByte0 & 0x40) != 0;
                                    // Status byte 1 bits are active-low: a clear bit makes the
                                    // flag true, e.g. 0x05 gives MeasuringFastAlarm and
                                    // MeasuringSlowAlarm false and MeasuringBetaNetCountAlarm
                                    // true.
                                    measurement.MeasuringFastAlarm = (ams4Data.InstrumentStatusByte1 & 0x01) == 0;
                                    measurement.MeasuringBetaNetCountAlarm = (ams4Data.InstrumentStatusByte1 & 0x02) == 0;
                                    measurement.MeasuringSlowAlarm = (ams4Data.InstrumentStatusByte1 & 0x04) == 0;
                                    measurement.FastMdcOkAlarm = (ams4Data.InstrumentStatusByte1 & 0x10) == 0;
                                    measurement.BetaMinimumDetectableNetCountRateOkAlarm = (ams4Data.InstrumentStatusByte1 & 0x20) == 0;
                                    measurement.SlowMdcOkAlarm = (ams4Data.InstrumentStatusByte1 & 0x40) == 0;
                                    // Only bit 0x02 of status byte 2 is read.
                                    measurement.FilterDoorOpenAlarm = (ams4Data.InstrumentStatusByte2 & 0x02) != 0;
                                    // Status byte 3 is active-high like byte 0, with bits 0x01 to
                                    // 0x20 mapped in order.
                                    measurement.FastAlarmDetectedAlarm = (ams4Data.InstrumentStatusByte3 & 0x01) != 0;
                                    measurement.BetaAlarmDetectedAlarm = (ams4Data.InstrumentStatusByte3 & 0x02) != 0;
                                    measurement.SlowAlarmDetectedAlarm = (ams4Data.InstrumentStatusByte3 & 0x04) != 0;
                                    measurement.ReleaseRateAlarmDetectedAlarm = (ams4Data.InstrumentStatusByte3 & 0x08) != 0;
                                    measurement.DacHourAlarmDetectedAlarm = (ams4Data.InstrumentStatusByte3 & 0x10) != 0;
                                    measurement.AudibleAlarmActiveAlarm = (ams4Data.InstrumentStatusByte3 & 0x20) != 0;

                                    // The instrument address byte becomes the source id as a
                                    // decimal string, e.g. 5 gives "5".
                                    var eventData = new MeasurementReceivedEventArgs(frame.Message.Address.ToString(), SensorType, new[] {measurement});
                                    // The next byte is not read until the callback finishes, so a
                                    // slow handler delays reading the stream.
                                    await onMeasurementReceived(eventData).ConfigureAwait(false);
                                }
                            }
                            else
                            {
                                Microsoft.Extensions.Logging.ILoggerExtensions.Warn(log, new Action<ILoggerExtensions.LogDelegate>(m => { m("Unsupported AMS4/RPC-1000 frame type ({0})", frame.Message.FrameType); }));
                            }
                        }
                        catch (Exception e)
                        {
                            // Failures are logged with the exception and the loop goes on to the
                            // window clear below.
                            Microsoft.Extensions.Logging.ILoggerExtensions.Warn(log, new Action<ILoggerExtensions.LogDelegate>(m => { m("Unable to decode Ams4 frame"); }), e);
                        }
                    }

                    // Empties the window after each frame so stale bytes cannot form a
                    // false match.
                    messageTest.Clear();
                }
            }
        }
    }
}
