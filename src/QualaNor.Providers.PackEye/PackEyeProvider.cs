/*
 * Reads a raw PackEye byte stream, finds frames by a four-byte preamble, decodes each 176-byte
 * frame with BinarySerializer into the Internal frame types, and turns records of the supported
 * length into a PackEyeMeasurement handed to the callback. Scanning goes byte by byte through a
 * sliding window, and after each frame it resumes right after the bytes just consumed. Decode and
 * callback failures are logged and skipped, so one bad frame does not end the stream.
 */
using QualaNor.Providers.PackEye.Internal;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.PackEye;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.IO;
using System.Threading;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Sylenix.Logging;
using System.Collections.Generic;
using BinarySerialization;

namespace QualaNor.Providers.PackEye
{
    public class PackEyeProvider : Provider
    {
        /// <summary>
        /// Single demands exactly one sensor type whose measurement type is PackEyeMeasurement;
        /// otherwise static initialization throws.
        /// </summary>
        private static readonly SensorType PACKEYE_SENSOR_TYPE = new PackEyeSensorType().SensorTypes.Single(m => m.MeasurementType == typeof(PackEyeMeasurement));
        private static readonly byte[] PREAMBLE = new byte[] { 0x3A, 0x2D, 0x29, 0x42 };

        public override string Name { get; } = "PackEye";

        public override string DisplayName { get; } = "PackEye";

        const int HEADER_LENGTH = 3;
        const int EXPECTED_9D_FRAMELENGTH = 172;
        const int CRC_LENGTH = 1;

        /// <summary>
        /// Sized 172 + 1 + 3 = 176 for Address, Length, record and checksum; one buffer per
        /// provider instance, overwritten by every frame.
        /// </summary>
        readonly byte[] readBuffer = new byte[EXPECTED_9D_FRAMELENGTH + CRC_LENGTH + HEADER_LENGTH];

        /// <summary>
        /// Looked up on each access rather than cached.
        /// </summary>
        static ILogger log { get { return LogHelper.GetLogger<PackEyeProvider>(); } }

        public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, SensorType sensorType = null)
        {
            var buffer = new byte[1];
            var preambleTest = new Queue<byte>(PREAMBLE.Length);

            // Stops when ReadAsync returns 0, meaning the stream has ended.
            while (await stream.ReadAsync(buffer, 0, 1, cancellationToken).ConfigureAwait(false) != 0)
            {
                // Keeps only the last four bytes, so the queue is a sliding window compared
                // against PREAMBLE.
                if (preambleTest.Count >= PREAMBLE.Length)
                    preambleTest.Dequeue();
                preambleTest.Enqueue(buffer.Single());

                if (preambleTest.SequenceEqual(PREAMBLE))
                {
                    log.Trace(m => m("Detected PackEye preamble"));
                    // Cleared so the next match needs four new bytes read after this frame.
                    preambleTest.Clear();

                    // Taken when the preamble is detected, before the body is read.
                    DateTime timestamp = DateTime.UtcNow;
                    var result = await stream.ReadBytesAsync(readBuffer, readBuffer.Length, cancellationToken).ConfigureAwait(false);
                    // When the read does not report success, the frame is dropped and scanning
                    // continues.
                    if (result)
                    {
                        try
                        {
                            var serializer = new BinarySerializer();
                            var packeyeFrame = serializer.Deserialize<PackEyeFrame>(readBuffer);
                            log.Trace(m => m("Received frame: {0}", JsonConvert.SerializeObject(packeyeFrame)));

                            // Frames of any other length are logged and skipped.
                            if (packeyeFrame.Payload.Length == EXPECTED_9D_FRAMELENGTH)
                            {
                                var m = packeyeFrame.Payload.Data;
                                // Dose and neutron rates are divided by 1000 (1500 gives 1.5);
                                // GammaAlarm needs bit 16384 in DeviceStatus2 with
                                // NaturalBackground clear, so DeviceStatus2 = 16384 and
                                // DeviceStatus4 = 1 yield GammaAlarm false and NaturalAlarm true.
                                var measurement = new PackEyeMeasurement()
                                {
                                    Timestamp = timestamp,
                                    GammaDoseRate = m.GammaDoseRate / 1000d,
                                    GammaCountRate = m.GammaCountRate,
                                    NeutronCountRate = m.NeutronCountRate / 1000d, // CPS*1000 => CPS
                                    Temperature = m.Temperature,
                                    ArtificialHighNbrCoAlarm = m.DeviceStatus2.HasFlag(PackEyeDeviceStatus2.ArtificialHighNbrCo),
                                    ArtificialLowNbrCsAlarm = m.DeviceStatus2.HasFlag(PackEyeDeviceStatus2.ArtificialLowNbrCs),
                                    ArtificialLowNbr1aAlarm = m.DeviceStatus2.HasFlag(PackEyeDeviceStatus2.ArtificialLowNbr1a),
                                    ArtificialLowNbr1bAlarm = m.DeviceStatus2.HasFlag(PackEyeDeviceStatus2.ArtificialLowNbr1b),
                                    GammaAlarm = m.DeviceStatus2.HasFlag(PackEyeDeviceStatus2.GammaAlarm) && !m.DeviceStatus4.HasFlag(PackEyeDeviceStatus4.NaturalBackground),  // NaturalBackground is also represented as a GammaAlarm bit in DeviceStatus2, when it should not be
                                    NeutronAlarm = m.DeviceStatus2.HasFlag(PackEyeDeviceStatus2.NeutronAlarm),

                                    NaturalAlarm = m.DeviceStatus4.HasFlag(PackEyeDeviceStatus4.NaturalBackground)
                                };

                                // The record's serial number becomes the device identifier for the
                                // event.
                                var args = new MeasurementReceivedEventArgs(m.SerialNo.ToString(), PACKEYE_SENSOR_TYPE, new Measurement[] { measurement });
                                await onMeasurementReceived(args).ConfigureAwait(false);
                            }
                            else
                                log.Warn(m => m("Unsupported PackEye length ({0}), probably not firmware >= 2.5", packeyeFrame.Payload.Length));
                        }
                        catch (Exception e)
                        {
                            // Also catches exceptions from the callback, since it is awaited
                            // inside the try.
                            log.Warn(m => m("Unable to decode PackEye frame"), e);
                        }
                    }
                }
            }
        }
    }
}
