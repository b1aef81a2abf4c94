/*
 * Turns raw RadFlash announce payloads into measurement events. DeserializePayload parses the
 * bytes with BinarySerializer, checks a CRC-8 (Maxim) over part of the payload, converts the
 * measurement frame into a RadFlashMeasurement and wraps it with the serial number and sensor
 * type. When the static demo flag is set, InjectDemoData overwrites the dose rate, and its spike
 * timing lives in static fields shared by every instance. The constructor hooks serializer member
 * events only to trace parsing, and Dispose unhooks them.
 */
using BinarySerialization;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Providers.Abstractions;
using QualaNor.Providers.RadFlash.Internal;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadFlash;
using QualaNor.SensorTypes.Units;
using System;
using System.Data.HashFunction.CRC;
using System.Linq;
using Unit = QualaNor.SensorTypes.Units.Unit;
using System.Collections.Generic;

namespace QualaNor.Providers.RadFlash
{
    public class RadFlashAnnounceProvider : AnnounceProvider
    {
        public static uint DEFAULT_SEQUENCE_MAX_AGE_SECONDS = 10;

        /// <summary>
        /// Offset 8 is the DeviceId byte, after 1 RSSI byte, 6 address bytes and the CRC byte
        /// itself. The 19 bytes from there cover DeviceId, DataType and the frame up to and
        /// including Unknown, so DeviceType and SerialNumber fall outside the check.
        /// </summary>
        private const int CRC_DATA_OFFSET = 8;
        private const int CRC_DATA_LENGTH = 19;

        private readonly BinarySerializer binarySerializer;
        private readonly ICRC crc;

        private static ILogger log => LogHelper.GetLogger<RadFlashAnnounceProvider>();

        /// <summary>
        /// Single throws if the sensor type list has no entry or several entries for
        /// RadFlashMeasurement, and that surfaces as a failure to initialize this class.
        /// </summary>
        private static readonly SensorType RADFLASH_SENSOR_TYPE = new RadFlashSensorType().SensorTypes
            .Single(m => m.MeasurementType == typeof(RadFlashMeasurement));

        public RadFlashAnnounceProvider(uint sequenceMaxAgeSeconds) : base(128)
        {
            binarySerializer = new BinarySerializer();
            crc = CRCFactory.Instance.Create(CRCConfig.CRC8_MAXIM);

            binarySerializer.MemberDeserializing += BinarySerializer_MemberDeserializing;
            binarySerializer.MemberDeserialized += BinarySerializer_MemberDeserialized;
        }

        public RadFlashAnnounceProvider() : this(DEFAULT_SEQUENCE_MAX_AGE_SECONDS)
        {
        }

        public override void Dispose()
        {
            binarySerializer.MemberDeserializing -= BinarySerializer_MemberDeserializing;
            binarySerializer.MemberDeserialized -= BinarySerializer_MemberDeserialized;
            base.Dispose();
        }

        public static bool IsDemoModeEnabled { get; set; }

        public override string Name => "RadFlashAnnounce";
        public override string DisplayName => "RadFlash Announce";

        public override MeasurementReceivedEventArgs DeserializePayload(byte[] payload)
        {
            MeasurementReceivedEventArgs eventArgs = null;

            // The measurement is stamped with this receive time, taken before parsing starts.
            var timestamp = DateTime.UtcNow;

            RadFlashAnnounceMessage message = null;
            try
            {
                // Only InvalidOperationException is caught, which leaves message null so the
                // method returns null; any other exception propagates to the caller.
                message = binarySerializer.Deserialize<RadFlashAnnounceMessage>(payload);
            }
            catch (System.InvalidOperationException ex)
            {
                log.Error(m => m("Unable to deserialize payload {0}", payload), ex);
            }
            if (message != null)
            {
                var expectedLength = binarySerializer.SizeOf(message);

                // Take before Skip selects bytes 8 to 26, and a shorter payload simply yields
                // fewer bytes.
                var subPayload = payload.Take(CRC_DATA_OFFSET + CRC_DATA_LENGTH).Skip(CRC_DATA_OFFSET).ToArray();
                var calcCrc = crc.ComputeHash(subPayload);
                // On a mismatch nothing is thrown and null is returned; null is also returned when
                // the frame is not a measurement frame.
                if (calcCrc.Hash[0] != message.Crc)
                {
                    log.Error(m => m("CRC of the data did not match data:{0:X}, calculated:{1:X}. Continuing anyway", message.Crc, calcCrc.Hash[0]));
                }
                else
                {
                    var frame = message.Frame as RadFlashMeasurementFrame;

                    if (frame != null)
                    {
                        // Dose arrives in sievert and is scaled to millisievert before conversion,
                        // so 0.0025 Sv becomes 2.5 mSv, while the rate is converted straight from
                        // Sv/h. Either overload bit sets OverrangeAlarm.
                        var measurement = new RadFlashMeasurement
                        {
                            Timestamp = timestamp,
                            Info = new MeasurementInfo(message.Rssi),
                            BatteryLevel = frame.BatteryPercent,
                            Hp10Dose = Dose.Millisievert.ToStorageUnit(frame.Hp10DoseSv * 1000f),
                            Hp10DoseRate = DoseRate.Sievert_h.ToStorageUnit(frame.Hp10DoseRateSvh),
                            DoseTimeSeconds = (int)frame.DoseTimeSeconds,
                            BatteryLowAlarm = frame.Alarms.HasFlag(RadFlashAlarms.LowBatteryAlarmAlarm),
                            Hp10DoseAlarm1 = frame.Alarms.HasFlag(RadFlashAlarms.Hp10DoseThresholdAlarm1),
                            Hp10DoseAlarm2 = frame.Alarms.HasFlag(RadFlashAlarms.Hp10DoseThresholdAlarm2),
                            Hp10DoseRateAlarm1 = frame.Alarms.HasFlag(RadFlashAlarms.Hp10DoseRateThresholdAlarm1),
                            Hp10DoseRateAlarm2 = frame.Alarms.HasFlag(RadFlashAlarms.Hp10DoseRateThresholdAlarm2),
                            OverrangeAlarm = frame.Alarms.HasFlag(RadFlashAlarms.DoseOverloadAlarm)
                                || frame.Alarms.HasFlag(RadFlashAlarms.DoseRateOverloadAlarm),
                        };
                        // Demo mode replaces the device's dose rate and marks the measurement as
                        // demo data.
                        if (IsDemoModeEnabled)
                        {
                            InjectDemoData(measurement);
                        }

                        eventArgs = new MeasurementReceivedEventArgs(
                            frame.SerialNumber.ToString(),
                            RADFLASH_SENSOR_TYPE,
                            new Measurement[] { measurement });
                    }
                }
            }

            return eventArgs;
        }

        private void BinarySerializer_MemberDeserializing(object sender, MemberSerializingEventArgs e)
        {
            log.Trace(m => m("BinarySerializer: {0} deserializing at {1}...", e.MemberName, e.Offset));
        }

        private void BinarySerializer_MemberDeserialized(object sender, MemberSerializedEventArgs e)
        {
            // Enumerable values such as the six address bytes are joined with commas, so the trace
            // shows their contents instead of a type name.
            log.Trace(m => m("BinarySerializer: {0} deserialized with value {1}.",
                e.MemberName,
                e.Value is System.Collections.IEnumerable
                    ? string.Join(", ", (e.Value as System.Collections.IEnumerable).Cast<object>())
                    : e.Value
            ));
        }

        /// <summary>
        /// This field is static, so all provider instances share one spike cycle, and the cycle
        /// starts when the class is initialized.
        /// </summary>
        private static DateTime lastSpikeTimestamp = DateTime.UtcNow;
        private static readonly Random RAND = new Random();

        /// <summary>
        /// Produces a repeating pattern: a spike of about 2450 to 2549 for the first 20 seconds
        /// after each reset, then values between 0 and 10. For example, a reading 10 s after start
        /// spikes and one at 30 s is low. Once more than 2 minutes have passed the timer resets, so
        /// the next 20 seconds spike again.
        /// </summary>
        public static void InjectDemoData(RadFlashMeasurement measurement)
        {
            measurement.Kind |= MeasurementKind.Demo;

            var timeSinceLastSpike = DateTime.UtcNow - lastSpikeTimestamp;
            if (timeSinceLastSpike > TimeSpan.FromMinutes(2))
            {
                lastSpikeTimestamp = DateTime.UtcNow;
                timeSinceLastSpike = TimeSpan.FromSeconds(0.0);
            }

            if (timeSinceLastSpike < TimeSpan.FromSeconds(20))
            {
                // Next excludes its upper bound, so the integer part is 2450 to 2548 and the sum
                // stays below 2549.
                measurement.Hp10DoseRate = RAND.Next(2450, 2549) + RAND.NextDouble();
                return;
            }

            measurement.Hp10DoseRate = RAND.NextDouble() * 10;
        }
    }
}
