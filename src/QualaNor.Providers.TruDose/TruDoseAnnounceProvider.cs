/*
 * Turns binary TruDose radio payloads into measurement events and keeps a running measurement for
 * each device address between frames. DeserializePayload decodes a payload into a TruDoseMessage
 * and discards undecodable, frameless or repeated messages; repeats are found by IsDuplicate
 * through a sequence cache whose keys expire. It then merges the frame into a cached
 * SensorCacheEntry through UpdateMeasurement. A Status frame must come first, because it creates
 * the measurement object that later frames fill in. An event carrying a copy of the cached
 * measurement is emitted only for measurement frames, and only once a serial number is known.
 */
using BinarySerialization;
using Sylenix.CS.Universal.Caching;
using Sylenix.CS.Universal.Converters;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.Providers.Abstractions;
using QualaNor.Providers.TruDose.Flags;
using QualaNor.Providers.TruDose.Framing;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Epd.Enums;
using QualaNor.SensorTypes.Epd.Extensions;
using QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.SensorTypes.Units;
using System;
using System.Collections.Generic;
using System.Data.HashFunction.CRC;
using System.IO;
using System.Linq;

namespace QualaNor.Providers.TruDose
{
    public class TruDoseAnnounceProvider : AnnounceProvider
    {
        /// <summary>
        /// Chains to the static default, so a changed DEFAULT_SEQUENCE_MAX_AGE_SECONDS only affects
        /// instances created after the change.
        /// </summary>
        public TruDoseAnnounceProvider() : this(DEFAULT_SEQUENCE_MAX_AGE_SECONDS)
        {
        }

        /// <summary>
        /// A sequenceMaxAgeSeconds of zero turns off duplicate filtering, because IsDuplicate
        /// checks for a positive age.
        /// </summary>
        public TruDoseAnnounceProvider(uint sequenceMaxAgeSeconds) : base(128)
        {
            sensorCache = new InMemoryCacheClient<string, SensorCacheEntry>();
            sequenceCache = new InMemoryCacheClient<string, object>();
            sequenceMaxAge = TimeSpan.FromSeconds(sequenceMaxAgeSeconds);

            binarySerializer = new BinarySerializer();
            // These handlers only write trace logs of each member as it is read; they are detached
            // again in Dispose.
            binarySerializer.MemberDeserializing += BinarySerializer_MemberDeserializing;
            binarySerializer.MemberDeserialized += BinarySerializer_MemberDeserialized;
        }

        public override void Dispose()
        {
            // The handlers are detached before the caches are disposed and before base.Dispose
            // runs.
            binarySerializer.MemberDeserializing -= BinarySerializer_MemberDeserializing;
            binarySerializer.MemberDeserialized -= BinarySerializer_MemberDeserialized;
            sensorCache.Dispose();
            sequenceCache.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// The logger is fetched from LogHelper on every access rather than stored.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<TruDoseAnnounceProvider>();

        /// <summary>
        /// This is static, so it switches demo data on or off for every instance at once.
        /// </summary>
        public static bool IsDemoModeEnabled { get; set; } = false;

        public override string Name => "TruDoseAnnounce";
        public override string DisplayName => "TruDose Announce";

        /// <summary>
        /// Maximum Dose in µSv (Microsievert) <br/>
        /// Points to unlimited dose on the SDM
        /// </summary>
        public const double MAXIMUM_DOSE_MICROSIEVERT = 10_000_000D;

        /// <summary>
        /// Returns null whenever no event should be raised: when decoding fails, the frame is null,
        /// the message is a duplicate, the frame is not a measurement frame, or no serial number is
        /// known yet.
        /// </summary>
        public override MeasurementReceivedEventArgs DeserializePayload(byte[] payload)
        {
            MeasurementReceivedEventArgs eventArgs = null;

            TruDoseMessage result = null;
            try
            {
                result = binarySerializer.Deserialize<TruDoseMessage>(payload);
            }
            catch (InvalidOperationException ioex)
            {
                // Only InvalidOperationException is caught here; any other exception from the
                // serializer reaches the caller.
                log.Error(m => m("Unable to deserialize payload {0}", payload), ioex);
            }

            if (result is null)
            {
                log.Warn(m => m("Unable to deserialize payload. Message is null. (payload: {0})", payload));
                return eventArgs;
            }

            if (result.Frame is null)
            {
                log.Warn(m => m("Unable to deserialize payload. Frame is null. (sequenceNumber: {0}, dataType: {1}, payload: {2})", result.SequenceNumber, result.DataType, payload));
                return eventArgs;
            }

            // The hex form of the address is the key for both caches, so all frames from one
            // device share one entry and one sequence space.
            var address = HexConverter.ToString(result.Address);

            if (IsDuplicate(address, result.SequenceNumber))
            {
                log.Trace(m => m("Ignoring duplicate message from address {0} with sequence {1}", address, result.SequenceNumber));
                return eventArgs;
            }

            // The callback builds or updates the entry in place, and each call passes a fresh
            // expiry of SensorCacheMaxAge from now, so a device that keeps sending stays cached.
            var entry = sensorCache.UpdateOrCreate(
                 address,
                 (existing, action) =>
                 {
                     SensorCacheEntry sensorEntry = null;
                     if (action == CacheAction.Create)
                     {
                         log.Trace(m => m("Creating new sensorcache entry. (address: {0})", address));
                         sensorEntry = new SensorCacheEntry { };
                     }
                     else
                     {
                         log.Trace(m => m("Updating sensorcache entry. (address: {0})", address));
                         sensorEntry = existing.Value;
                     }
                     // If this is a new entry and the frame is not Status, UpdateMeasurement
                     // returns early, and an entry with no measurement and no serial number is
                     // cached.
                     UpdateMeasurement(result, sensorEntry);
                     return sensorEntry;

                 },
                 DateTime.UtcNow.Add(SensorCacheMaxAge));

            // Status, wearer and off-mode frames only update the cache; an event follows only when
            // a Measurements1 or Measurements2 frame arrives after a serial number has been set.
            if (!string.IsNullOrEmpty(entry.SerialNumber) && (result.DataType == FrameType.Measurements1 || result.DataType == FrameType.Measurements2))
            {
                var serialNumber = entry.SerialNumber;
                var measurement = MeasurementExtensions.Copy(entry.Measurement); // copy because we store the measurement in the cache

                // Demo data is written into the copy only, so the cached values that later frames
                // build on stay the real ones.
                if (IsDemoModeEnabled)
                {
                    if (measurement is EpdMeasurement epdMeasurement)
                    {
                        epdMeasurement.InjectDemoData();
                    }
                    else if (measurement is NeutronEpdMeasurement neutronEpdMeasurement)
                    {
                        neutronEpdMeasurement.InjectDemoData();
                    }
                }

                // The sensor type is chosen from the measurement's runtime class, which was fixed
                // by the EpdType of the first Status frame.
                var sensorType = entry.Measurement is NeutronEpdMeasurement ?
                NEUTRON_EPD_SENSOR_TYPE : EPD_SENSOR_TYPE;
                eventArgs = new MeasurementReceivedEventArgs(serialNumber, sensorType, new Measurement[] { measurement });
            }

            return eventArgs;
        }

        /// <summary>
        /// Mutates the cached entry in place; it runs inside the cache update callback, so its
        /// changes become the stored value.
        /// </summary>
        private void UpdateMeasurement(TruDoseMessage result, SensorCacheEntry entry)
        {
            log.Trace(m => m("Processing TruDose message of type {0}.", result.DataType));
            if (entry.Measurement == null)
            {
                // Without a measurement object, no frame except Status can be stored, so its data
                // is dropped and only a warning is logged.
                if (result.DataType == FrameType.Status) // status is the first message after wake up
                {
                    var epdType = ((TruDoseStatus)result.Frame).EpdType;
                    log.Debug(m => m("Creating new measurement for EPD type {0}.", epdType));

                    switch (epdType)
                    {
                        // Only TruDoseNeutron gets a neutron measurement; any other EpdType falls
                        // to the plain EPD measurement.
                        case EpdType.TruDoseNeutron:
                            entry.Measurement = new NeutronEpdMeasurement();
                            break;
                        default:
                            entry.Measurement = new EpdMeasurement();
                            break;
                    }

                }
                else
                {
                    log.Warn(m => m("No status frame yet for TruDose {0} message of type {1}.", result.Address, result.DataType));
                    return;
                }
            }

            // Timestamp and signal info are refreshed for every accepted frame, including types
            // that change nothing else.
            entry.Measurement.Timestamp = DateTime.UtcNow;
            entry.Measurement.Info = new MeasurementInfo(result.Rssi);

            // A differing EpdId is only logged; the serial number already cached is kept.
            if (entry.SerialNumber is not null) // Already have the SerialNumber in our cache, check for Sync
            {
                var frame = result.Frame;
                if (frame is IEpdIdFrame epdIdMessage)
                {
                    if (entry.SerialNumber != epdIdMessage.EpdId.ToString())
                    {
                        log.Warn(m => m("A {0} message has been received from {1} with the following serial number: {2}", result.DataType, entry.SerialNumber, epdIdMessage.EpdId));
                    }
                }
            }

            switch (result.DataType)
            {
                case FrameType.Status:
                    {
                        var message = (TruDoseStatus)result.Frame;
                        // The first serial number seen is kept; later Status frames cannot replace
                        // it.
                        entry.SerialNumber = entry.SerialNumber ?? message.EpdId.ToString();

                        entry.Measurement.AbuseAlarm = message.EpdAlarmStatus.HasFlag(AlarmStatusFlags.AbuseAlarm);
                        entry.Measurement.BatteryLowAlarm = message.EpdAlarmStatus.HasFlag(AlarmStatusFlags.LowBattery);
                        entry.Measurement.ReturnEpdAlarm = message.EpdAlarmStatus.HasFlag(AlarmStatusFlags.ReturnForRead);
                        // Overrange is raised if any one of the dose, rate or counter over-range
                        // quality flags is set.
                        entry.Measurement.OverrangeAlarm = message.DoseQualityFlags.HasFlag(DoseQualityFlags.DoseOverRange) || message.DoseQualityFlags.HasFlag(DoseQualityFlags.RateOverRange) || message.DoseQualityFlags.HasFlag(DoseQualityFlags.CounterOverRange);
                        entry.Measurement.UnitFaultAlarm = message.EpdErrorStatus.HasFlag(FaultStatusFlags.EpdFaulty);
                        break;
                    }
                case FrameType.Measurements1:
                    {
                        var message = (TruDoseMeasurements1)result.Frame;
                        // All four values must lie between zero and MAXIMUM_DOSE_MICROSIEVERT
                        // inclusive. For example, a DoseValue1 of -1 rejects the whole frame, and
                        // none of the values or alarm flags are updated.
                        if (message.DoseValue2 >= 0 && message.RateValue2 >= 0 && message.DoseValue2 <= MAXIMUM_DOSE_MICROSIEVERT && message.RateValue2 <= MAXIMUM_DOSE_MICROSIEVERT && message.DoseValue1 >= 0 && message.RateValue1 >= 0 && message.DoseValue1 <= MAXIMUM_DOSE_MICROSIEVERT && message.RateValue1 <= MAXIMUM_DOSE_MICROSIEVERT)
                        {
                            // Value 1 maps to Hp10 on a plain EPD and to gamma on a neutron EPD;
                            // value 2 maps to Hp07 and to neutron respectively.
                            if (entry.Measurement is EpdMeasurement epdMeasurement)
                            {
                                epdMeasurement.Hp07Dose = message.DoseValue2;
                                epdMeasurement.Hp07DoseRate = message.RateValue2;
                                epdMeasurement.Hp10Dose = message.DoseValue1;
                                epdMeasurement.Hp10DoseRate = message.RateValue1;

                                epdMeasurement.Hp07DoseAlarm = message.MeasurandStatus2.HasFlag(MeasurandStatusFlags.DoseAlarm);
                                epdMeasurement.Hp07DoseRateAlarm = message.MeasurandStatus2.HasFlag(MeasurandStatusFlags.RateAlarm);
                                epdMeasurement.Hp07DoseRateAlarmLatched = message.MeasurandStatus2.HasFlag(MeasurandStatusFlags.LatchedRateAlarm);

                                epdMeasurement.Hp10DoseAlarm1 = message.MeasurandStatus1.HasFlag(MeasurandStatusFlags.DoseWarning);
                                epdMeasurement.Hp10DoseAlarm2 = message.MeasurandStatus1.HasFlag(MeasurandStatusFlags.DoseAlarm);
                                epdMeasurement.Hp10DoseRateAlarm1 = message.MeasurandStatus1.HasFlag(MeasurandStatusFlags.RateWarning);
                                epdMeasurement.Hp10DoseRateAlarm2 = message.MeasurandStatus1.HasFlag(MeasurandStatusFlags.RateAlarm);
                                epdMeasurement.Hp10DoseRateAlarm1Latched = message.MeasurandStatus1.HasFlag(MeasurandStatusFlags.LatchedRateAlarm);
                                epdMeasurement.Hp10DoseRateAlarm2Latched = message.MeasurandStatus1.HasFlag(MeasurandStatusFlags.LatchedRateAlarm2);
                            }
                            else if (entry.Measurement is NeutronEpdMeasurement neutronEpdMeasurement)
                            {
                                neutronEpdMeasurement.HpNDose = message.DoseValue2;
                                neutronEpdMeasurement.HpNDoseRate = message.RateValue2;
                                neutronEpdMeasurement.HpGDose = message.DoseValue1;
                                neutronEpdMeasurement.HpGDoseRate = message.RateValue1;
                                // The combined values are plain sums: gamma dose 3 and neutron
                                // dose 2 give 5.
                                neutronEpdMeasurement.HpGPlusNDose = message.DoseValue1 + message.DoseValue2;
                                neutronEpdMeasurement.HpGPlusNDoseRate = message.RateValue1 + message.RateValue2;

                                neutronEpdMeasurement.HpNDoseAlarm = message.MeasurandStatus2.HasFlag(MeasurandStatusFlags.DoseAlarm);
                                neutronEpdMeasurement.HpNDoseRateAlarm = message.MeasurandStatus2.HasFlag(MeasurandStatusFlags.RateAlarm);
                                neutronEpdMeasurement.HpNDoseRateAlarmLatched = message.MeasurandStatus2.HasFlag(MeasurandStatusFlags.LatchedRateAlarm);

                                neutronEpdMeasurement.HpGDoseAlarm = message.MeasurandStatus1.HasFlag(MeasurandStatusFlags.DoseAlarm);
                                neutronEpdMeasurement.HpGDoseRateAlarm = message.MeasurandStatus1.HasFlag(MeasurandStatusFlags.RateAlarm);
                                neutronEpdMeasurement.HpGDoseRateAlarmLatched = message.MeasurandStatus1.HasFlag(MeasurandStatusFlags.LatchedRateAlarm);
                            }
                        }
                        else
                        {
                            // The whole frame is serialized to JSON so that the rejected values
                            // appear in the log.
                            log.Warn(m => m("A {0} message has been received from {1} with invalid data: {2}",
                                result.DataType, entry.SerialNumber, JsonConvert.SerializeObject(message)));
                        }
                        break;
                    }
                case FrameType.Measurements2:
                    {
                        // This frame sets nothing beyond the timestamp and info above, yet
                        // DeserializePayload still emits an event for it.
                        var message = (TruDoseMeasurements2)result.Frame;
                        break;
                    }

                case FrameType.WearerName1:
                    {
                        var message = (TruDoseWearerName1)result.Frame;
                        // The name is held as a first part of up to 20 characters followed by a
                        // tail from WearerName2. If the current name is longer than 20 characters,
                        // the first 20 are replaced and the tail is kept: with a 23-character
                        // name, the new first part is followed by its last 3 characters.
                        // Otherwise, including when it is null, the name becomes just the new
                        // first part.
                        if ((entry.Measurement.WearerName?.Length ?? 0) <= 20)
                        {
                            entry.Measurement.WearerName = message.WearerName;
                        }
                        else
                        {
                            entry.Measurement.WearerName = message.WearerName + entry.Measurement.WearerName.Substring(20);
                        }

                        break;
                    }
                case FrameType.WearerName2:
                    {
                        var message = (TruDoseWearerName2)result.Frame;
                        // The tail is added only when a first part of at least 20 characters is
                        // already stored; with a null or shorter name the frame is ignored, and a
                        // later WearerName1 must come first.
                        if (entry.Measurement.WearerName?.Length >= 20)
                        {
                            entry.Measurement.WearerName = entry.Measurement.WearerName.Substring(0, 20) + message.WearerName;
                        }
                        break;
                    }
                case FrameType.WearerId:
                    {
                        var wearerMessage = (TruDoseWearerIdentity)result.Frame;
                        entry.SerialNumber = entry.SerialNumber ?? wearerMessage.EpdId.ToString();

                        // An identifier made up only of bytes equal to 255 is skipped, and no
                        // wearer settings are parsed.
                        if (!wearerMessage.WearerIdentifier.All(m => m == 255))
                        {
                            try
                            {
                                //deserialize wearer data
                                var deserializer = new BinarySerializer();
                                var wrIdCRC = CRCFactory.Instance.Create(CRCConfig.X25);

                                var wearerData = deserializer.Deserialize<EpdCustomWearerData>(wearerMessage.WearerIdentifier);
                                // The first 14 bytes are checked with a CRC using the X25
                                // configuration, and the result must equal all bytes after index
                                // 14. The settings are applied only when the two match.
                                byte[] dsHashed = wrIdCRC.ComputeHash(wearerMessage.WearerIdentifier.Take(14).ToArray()).Hash;
                                byte[] crc = wearerMessage.WearerIdentifier.Skip(14).ToArray();

                                if (dsHashed.SequenceEqual(crc))
                                {
                                    entry.Measurement.Hp10DoseRateAlarmThreshold = wearerData.Hp10DoseRateAlarmThreshold;
                                    entry.Measurement.Hp10DoseRateWarningThreshold = wearerData.Hp10DoseRateWarningThreshold;
                                    // The unit name is kept only if one of the DoseRate units has
                                    // that exact display name; otherwise DoseRateUnit becomes
                                    // null.
                                    var unitName = DoseRate.Units.FirstOrDefault(m => m.Name == wearerData.DoseRateDisplayUnit.ToDisplayString())?.Name;
                                    entry.Measurement.DoseRateUnit = unitName;
                                    entry.Measurement.DoseRatePrecision = wearerData.DoseRateDisplayPrecision;
                                }
                                else
                                {
                                    log.Warn(m => m("Wearer Data {0} has invalid CRC or is not Wearer Data written by BraviTra on issue.", wearerMessage.WearerIdentifier));
                                }
                            }
                            catch (Exception)
                            {
                                log.Warn(m => m("Wearer Data {0} could not be parsed as EpdCustomWearerData. Is probably not Wearer Data written by BraviTra on issue.", wearerMessage.WearerIdentifier));
                            }
                        }
                        break;
                    }
                case FrameType.OffMode:
                    {
                        var offModeMessage = (TruDoseOffModeData)result.Frame;
                        // Like Status and WearerId frames, this frame can set the serial number
                        // only while none is known.
                        entry.SerialNumber = entry.SerialNumber ?? offModeMessage.EpdId.ToString();
                        break;
                    }
                default:
                    {
                        log.Warn(m => m("Ignoring frame type {0} for update.", result.DataType));
                        break;
                    }
            }
        }

        private void BinarySerializer_MemberDeserializing(object sender, MemberSerializingEventArgs e)
        {
            log.Trace(m => m("BinarySerializer: {0} deserializing at {1}...", e.MemberName, e.Offset));
        }

        private void BinarySerializer_MemberDeserialized(object sender, MemberSerializedEventArgs e)
        {
            // Enumerable values are joined with commas so that arrays show their elements in the
            // trace.
            log.Trace(m => m("BinarySerializer: {0} deserialized with value {1}.", e.MemberName, e.Value is System.Collections.IEnumerable ? string.Join(", ", ((System.Collections.IEnumerable)e.Value).Cast<object>()) : e.Value));
        }

        /// <summary>
        /// Returns true when the same address and sequence number were seen within sequenceMaxAge.
        /// The first sighting records the key, so only later copies count as duplicates.
        /// </summary>
        private bool IsDuplicate(string address, int sequenceNumber)
        {
            var isDuplicate = false;

            if (sequenceMaxAge.TotalSeconds > 0)
            {
                // The key is the address plus the sequence number in hex with at least two digits:
                // address 0A1B with sequence 5 gives 0A1B_05.
                var sequenceKey = $"{address}_{sequenceNumber:X2}";

                if (!(isDuplicate = sequenceCache.TryGet(sequenceKey, out var _)))
                {
                    // Only the key's presence matters, so a null value is stored with an expiry of
                    // sequenceMaxAge from now.
                    sequenceCache.GetOrCreate(sequenceKey, action => null, DateTime.UtcNow.Add(sequenceMaxAge));
                }
            }

            return isDuplicate;
        }

        /// <summary>
        /// Sensor entries that receive no frames for ten minutes expire, and the device must send a
        /// Status frame again before its later frames are stored.
        /// </summary>
        private static readonly TimeSpan SensorCacheMaxAge = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Single throws during type initialization unless exactly one sensor type has the matching
        /// measurement type.
        /// </summary>
        private static readonly SensorType EPD_SENSOR_TYPE = new EpdSensorType().SensorTypes.Single(m => m.MeasurementType == typeof(EpdMeasurement));
        private static readonly SensorType NEUTRON_EPD_SENSOR_TYPE = new NeutronEpdSensorType().SensorTypes.Single(m => m.MeasurementType == typeof(NeutronEpdMeasurement));

        private readonly InMemoryCacheClient<string, SensorCacheEntry> sensorCache;
        private readonly BinarySerializer binarySerializer;
        private readonly TimeSpan sequenceMaxAge;
        private readonly InMemoryCacheClient<string, object> sequenceCache;

        /// <summary>
        /// This is a public mutable static, read only by the parameterless constructor.
        /// </summary>
        public static uint DEFAULT_SEQUENCE_MAX_AGE_SECONDS = 10;

        private static readonly TruDoseFrame[] DummyNativeCompilerHint = { new TruDoseMeasurements1(), new TruDoseMeasurements2(), new TruDoseStatus() };
    }
}
