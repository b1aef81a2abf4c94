/*
 * Turns binary announce payloads from RadEye sensors into measurements, keyed by the sensor's
 * six-byte address. DeserializePayload parses the payload into a RadEyeAnnounceMessage and drops a
 * frame whose address, sequence number and frame type were already seen within the sequence
 * window. It then folds the frame into a per-address SensorCacheEntry through UpdateMeasurement.
 * The handled frame types fill different parts of that entry, so a full reading builds up over
 * several frames. The Type frame sets the model string that later AutoStatus and ValueUnits frames
 * depend on, and nothing is emitted until a SerialNumber frame has given the entry a serial
 * number.
 */
using BinarySerialization;
using Sylenix.CS.Universal.Caching;
using Sylenix.CS.Universal.Converters;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Providers.Abstractions;
using QualaNor.Providers.RadEye.Framing;
using QualaNor.Providers.RadEye.Status;
using QualaNor.Providers.RadEye.Units;
using QualaNor.Providers.RadEye.Units.Interfaces;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.Units;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Providers.RadEye
{
    public class RadEyeAnnounceProvider : AnnounceProvider
    {
        private static ILogger log => LogHelper.GetLogger<RadEyeAnnounceProvider>();
        private static readonly TimeSpan SensorCacheMaxAge = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Single throws at type initialisation unless exactly one RadEye sensor type has
        /// RadEyeMeasurement as its measurement type.
        /// </summary>
        private static readonly SensorType RADEYE_SENSOR_TYPE = new RadEyeSensorType().SensorTypes.Single(m => m.MeasurementType == typeof(RadEyeMeasurement));
        /// <summary>
        /// Models whose auto-status count rate is read in hundredths of counts per second rather
        /// than counts per second, as applied in the AutoStatus case of UpdateMeasurement.
        /// </summary>
        private static readonly HashSet<string> HUNDREDTHS_COUNTRATE_TYPES = new HashSet<string> { "PX", "FH41B2", "B20", "G20" };
        /// <summary>
        /// Models listed here skip the plain dose-rate and count-rate conversion of AutoStatus
        /// frames, and their ValueUnits frames go through a unit converter.
        /// </summary>
        private static readonly HashSet<string> VALUE_UNITS_TYPES = new HashSet<string> { "SX", "SPRD-GN" };
        /// <summary>
        /// Of the value-units models, only these also take dose rate, and a count rate through the
        /// cached CountRateUnit, from AutoStatus frames.
        /// </summary>
        private static readonly HashSet<string> VALUE_UNITS_AND_AUTO_UNITS_TYPES = new HashSet<string> { "SPRD-GN" };
        /// <summary>
        /// Used by the parameterless constructor; passing zero seconds turns duplicate detection
        /// off in IsDuplicate.
        /// </summary>
        public static uint DEFAULT_SEQUENCE_MAX_AGE_SECONDS = 10;

        /// <summary>
        /// Hint to compile with AOT. Not used at run-time.
        /// </summary>
        private static readonly RadEyeFrame[] DummyNativeCompilerHint = new RadEyeFrame[]
        {
            new RadEyeMacFrame(), new RadEyeAutoStatusFrame(), new RadEyeValueUnitsFrame(), new RadEyeTypeFrame(), new RadEyeSerialNumberFrame()
        };


        public RadEyeAnnounceProvider() : this(DEFAULT_SEQUENCE_MAX_AGE_SECONDS)
        {
        }

        /// <summary>
        /// Both caches belong to this instance and are released in Dispose, which also detaches the
        /// serializer event handlers attached here.
        /// </summary>
        public RadEyeAnnounceProvider(uint sequenceMaxAgeSeconds) : base(128)
        {
            sensorCache = new InMemoryCacheClient<string, SensorCacheEntry>();
            sequenceCache = new InMemoryCacheClient<string, object>();
            sequenceMaxAge = TimeSpan.FromSeconds(sequenceMaxAgeSeconds);
            binarySerializer = new BinarySerializer();
            binarySerializer.MemberDeserializing += BinarySerializer_MemberDeserializing;
            binarySerializer.MemberDeserialized += BinarySerializer_MemberDeserialized;
        }

        private readonly InMemoryCacheClient<string, SensorCacheEntry> sensorCache;
        private readonly BinarySerializer binarySerializer;
        private readonly TimeSpan sequenceMaxAge;
        /// <summary>
        /// The stored value is null; only a key's presence within sequenceMaxAge marks a repeat.
        /// </summary>
        private readonly InMemoryCacheClient<string, object> sequenceCache;

        public override void Dispose()
        {
            binarySerializer.MemberDeserializing -= BinarySerializer_MemberDeserializing;
            binarySerializer.MemberDeserialized -= BinarySerializer_MemberDeserialized;
            sensorCache.Dispose();
            sequenceCache.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Static, so it applies to every instance; when set, each emitted measurement passes
        /// through InjectDemoData.
        /// </summary>
        public static bool IsDemoModeEnabled { get; set; } = false;

        public override string Name
            => "RadEyeAnnounce";
        public override string DisplayName
            => "RadEye Announce";

        /// <summary>
        /// Returns null in these cases: the payload cannot be parsed, it has no frame, it repeats a
        /// recent sequence, it is a SerialNumber frame, or it arrives before the sensor's serial
        /// number is known. Otherwise it returns one measurement holding the cached state for that
        /// sensor.
        /// </summary>
        public override MeasurementReceivedEventArgs DeserializePayload(byte[] payload)
        {
            MeasurementReceivedEventArgs measurementReceivedEventArgs = null;
            RadEyeAnnounceMessage result = null;
            // Only InvalidOperationException is caught and logged, leaving result null; other
            // exceptions from the serializer reach the caller.
            try
            {
                result = binarySerializer.Deserialize<RadEyeAnnounceMessage>(payload);
            }
            catch (InvalidOperationException ex)
            {
                log.Error(m => m("Unable to deserialize payload {0}", payload), ex) ;

            }
            if (result?.Frame == null)
            {
                return null;
            }
            string address = HexConverter.ToString(result.Address);
            // The duplicate check runs before the cache update, so a retransmitted frame is not
            // applied to the entry twice.
            if (IsDuplicate(address, result.SequenceNumber, result.DataType))
            {
                log.Trace(m => m("Ignoring duplicate message from address {0} with sequence {1}", address, result.SequenceNumber));
                return null;
            }
            // The callback either starts a fresh entry or reuses the cached one, then applies this
            // frame; the expiry passed is ten minutes from now on every call.
            SensorCacheEntry cacheEntry = sensorCache.UpdateOrCreate(
                address,
                (entry, action) =>
                {
                    SensorCacheEntry entryToUpdate;
                    if (action == CacheAction.Create) {
                        log.Trace(m => m("Creating new sensorcache entry. (address: {0})", address));
                        entryToUpdate = new SensorCacheEntry();
                    } else {
                        log.Trace(m => m("Updating sensorcache entry. (address: {0})", address));
                        entryToUpdate = entry.Value;
                    }
                    UpdateMeasurement(result, entryToUpdate);
                    return entryToUpdate;
                },
                DateTime.UtcNow.Add(SensorCacheMaxAge)
            );
            // A SerialNumber frame emits nothing. Any other frame emits the merged state, e.g. an
            // AutoStatus frame arriving after Type and SerialNumber frames yields dose, rates and
            // status together.
            if (!string.IsNullOrEmpty(cacheEntry.SerialNumber) && result.DataType != FrameType.SerialNumber)
            {
                string serialNumber = cacheEntry.SerialNumber;
                // Demo data goes into the value returned by Copy rather than into
                // cacheEntry.Measurement directly.
                RadEyeMeasurement measurement = cacheEntry.Measurement.Copy();
                if (IsDemoModeEnabled)
                {
                    InjectDemoData(measurement);
                }
                measurementReceivedEventArgs = new MeasurementReceivedEventArgs(
                    serialNumber,
                    RADEYE_SENSOR_TYPE,
                    new Measurement[] { measurement }
                    );
            }
            return measurementReceivedEventArgs;
        }

        /// <summary>
        /// Applies one frame to the entry; the timestamp and RSSI info are refreshed for every
        /// frame, even a type the switch ignores.
        /// </summary>
        private void UpdateMeasurement(RadEyeAnnounceMessage result, SensorCacheEntry entry)
        {
            if (entry.Measurement == null)
            {
                entry.Measurement = new RadEyeMeasurement();
            }
            log.Trace(m => m("Processing RadEye message of type {0}.", result.DataType));
            entry.Measurement.Timestamp = DateTime.UtcNow;
            entry.Measurement.Info = new MeasurementInfo(result.Rssi);
            switch (result.DataType)
            {
                case FrameType.AutoStatus:
                    {
                        RadEyeAutoStatusFrame autoStatus = (RadEyeAutoStatusFrame)result.Frame;
                        entry.Measurement.Dose = Dose.Microrem.ToStorageUnit(autoStatus.Dose);
                        // Until a Type frame sets the model, only Dose is stored. For example, an
                        // SX entry keeps dose only. An SPRD-GN entry also takes dose rate, and
                        // count rate once CountRateUnit is set. A PX entry takes both rates, with
                        // count rate read in hundredths.
                        if (!string.IsNullOrEmpty(entry.Measurement.Type) && !VALUE_UNITS_TYPES.Contains(entry.Measurement.Type))
                        {
                            entry.Measurement.DoseRate = Dose.Microrem.ToStorageUnit(autoStatus.DoseRate);
                            Unit<CountRate> countRateUnit = HUNDREDTHS_COUNTRATE_TYPES.Contains(entry.Measurement.Type) ? CountRate.HundredthsOfCountsPerSecond : CountRate.CountsPerSecond;
                            entry.Measurement.CountRate = countRateUnit.ToStorageUnit(autoStatus.CountRate);
                        }
                        else if (!string.IsNullOrEmpty(entry.Measurement.Type) && VALUE_UNITS_AND_AUTO_UNITS_TYPES.Contains(entry.Measurement.Type))
                        {
                            entry.Measurement.DoseRate = Dose.Microrem.ToStorageUnit(autoStatus.DoseRate);
                            if (entry.CountRateUnit != null)
                            {
                                entry.Measurement.CountRate = entry.CountRateUnit.ToStorageUnit(autoStatus.CountRate);
                            }
                        }
                        if (!string.IsNullOrEmpty(entry.Measurement.Type))
                        {
                            // Status decoding also needs the model; a missing converter leaves the
                            // switch early, after the rates are already set.
                            var converter = StatusConverter.GetStatusConverter(entry.Measurement.Type);
                            if (converter == null)
                            {
                                log.Warn(m => m("Cannot get status converter for a RadEye of type '{0}'.", entry.Measurement.Type));
                                break;
                            }
                            // Two Update calls use the auto-status and full-status fields of the
                            // frame, each only when the converter supports it.
                            if (converter.SupportsAutoStatus)
                            {
                                converter.Update(entry.Measurement, autoStatus.AutoStatus);
                            }
                            else
                            {
                                log.Warn(m => m("RadEye type {0} does not support decoding auto status.", entry.Measurement.Type));
                            }
                            if (converter.SupportsFullStatus)
                            {
                                converter.Update(entry.Measurement, autoStatus.FullStatus);
                            }
                            else
                            {
                                log.Warn(m => m("RadEye type {0} does not support decoding full status.", entry.Measurement.Type));
                            }
                            break;
                        }
                    }
                    break;
                case FrameType.ValueUnits:
                    {
                        RadEyeValueUnitsFrame valueUnits = (RadEyeValueUnitsFrame)result.Frame;
                        // SPRD-GN is kept out of this branch so the next one can hand the entry to
                        // CacheUnits instead of calling Update.
                        if (!string.IsNullOrEmpty(entry.Measurement.Type) && entry.Measurement.Type != "SPRD-GN")
                        {
                            var converter = UnitConverterFactory.GetUnitConverter(entry.Measurement.Type);
                            if (converter == null)
                            {
                                log.Warn(m => m("Cannot get unit converter for a RadEye of type '{0}'.", entry.Measurement.Type));
                                break;
                            }
                            converter.Update(entry.Measurement, valueUnits);
                        }
                        else if (!string.IsNullOrEmpty(entry.Measurement.Type) && VALUE_UNITS_AND_AUTO_UNITS_TYPES.Contains(entry.Measurement.Type))
                        {
                            var converter = UnitConverterFactory.GetUnitConverter(entry.Measurement.Type);
                            if (converter == null)
                            {
                                log.Warn(m => m("Cannot get unit converter for a RadEye of type '{0}'.", entry.Measurement.Type));
                                break;
                            }
                            converter.CacheUnits(entry.Measurement, valueUnits, entry);
                            // CountRate2 is Value1 converted through CountRate2Unit, read back
                            // from the entry after CacheUnits was given it.
                            entry.Measurement.CountRate2 = entry.CountRate2Unit.ToStorageUnit(valueUnits.Value1);
                        }
                    }
                    break;
                case FrameType.Type:
                    {
                        RadEyeTypeFrame type = (RadEyeTypeFrame)result.Frame;
                        entry.Measurement.Temperature = type.Temperature;
                        // Voltage is divided by ten: a raw 37 becomes 3.7.
                        entry.Measurement.BatteryVoltage = type.Voltage / 10.0;
                        // Trailing NUL padding and then trailing whitespace are removed, so the
                        // model can match set entries such as "PX".
                        entry.Measurement.Type = type.Type.TrimEnd('\0').TrimEnd();
                    }
                    break;
                case FrameType.SerialNumber:
                    {
                        RadEyeSerialNumberFrame serialNumber = (RadEyeSerialNumberFrame)result.Frame;
                        // SN must use `TrimEnd('\0').TrimEnd()` to convert into a valid C# string.
                        entry.SerialNumber = serialNumber.SerialNumber.TrimEnd('\0').TrimEnd();
                    }
                    break;
                // MacAddress frames land here too, since the switch has no case for them.
                default:
                    log.Warn(m => m("Ignoring frame type {0} for update.", result.DataType));
                    break;
            }
        }

        private void BinarySerializer_MemberDeserializing(object sender, MemberSerializingEventArgs e)
        {
            log.Trace(m => m("BinarySerializer: {0} deserializing at {1}...", e.MemberName, e.Offset));
        }

        private void BinarySerializer_MemberDeserialized(object sender, MemberSerializedEventArgs e)
        {
            // Enumerable values, such as the address byte list, are logged as their items joined
            // by commas.
            log.Trace(m => m("BinarySerializer: {0} deserialized with value {1}.", e.MemberName, e.Value is System.Collections.IEnumerable ? string.Join(", ", ((System.Collections.IEnumerable)e.Value).Cast<object>()) : e.Value));
        }

        /// <summary>
        /// The key joins address, sequence number as two hex digits and frame type, e.g. sequence
        /// 15 gives "_0F_" in the middle. The same sequence number on a different frame type is
        /// therefore not a duplicate.
        /// </summary>
        private bool IsDuplicate(string address, int sequenceNumber, FrameType frameType)
        {
            bool duplicate = false;
            // A zero max age disables the check, so every frame counts as new.
            if (sequenceMaxAge.TotalSeconds > 0)
            {
                string sequenceKey = $"{address}_{sequenceNumber:X2}_{frameType}";
                duplicate = sequenceCache.TryGet(sequenceKey, out var _);
                if (!duplicate)
                {
                    // Inserts a null placeholder that expires after sequenceMaxAge.
                    sequenceCache.GetOrCreate(
                        sequenceKey,
                        action => null,
                        DateTime.UtcNow.Add(sequenceMaxAge)
                        );
                }
            }
            return duplicate;
        }

        /// <summary>
        /// Static state shared by all instances; it starts at type load, so the first twenty
        /// seconds after that count as a spike.
        /// </summary>
        private static DateTime lastSpikeTimestamp = DateTime.UtcNow;
        private static readonly Random RAND = new Random();
        private static void InjectDemoData(RadEyeMeasurement measurement)
        {
            measurement.Kind |= MeasurementKind.Demo;
            TimeSpan sinceLastSpike = DateTime.UtcNow - lastSpikeTimestamp;
            // Once more than two minutes have passed, the next call restarts the cycle: twenty
            // seconds of spike values, then low values until the next restart. For example, 30
            // seconds after a restart the dose rate is below 10.
            if (sinceLastSpike > TimeSpan.FromMinutes(2))
            {
                lastSpikeTimestamp = DateTime.UtcNow;
                sinceLastSpike = TimeSpan.FromSeconds(0);
            }
            // Next(2450, 2549) excludes its upper bound, so spike rates fall in [2450, 2549). The
            // rate is set directly, with no unit conversion.
            if (sinceLastSpike < TimeSpan.FromSeconds(20))
            {
                // inject realistic spikes
                measurement.DoseRate = RAND.Next(2450, 2549) + RAND.NextDouble();
            }
            else
            {
                // Outside a spike the rate falls in [0, 10).
                measurement.DoseRate = RAND.NextDouble() * 10;
            }
        }
    }

    /// <summary>
    /// Per-address state kept between frames. The entry is handed to CacheUnits, and CountRateUnit
    /// and CountRate2Unit are read back when SPRD-GN rates are converted.
    /// </summary>
    public class SensorCacheEntry
    {
        public string SerialNumber
        {
            get;
            set;
        }
        public RadEyeMeasurement Measurement
        {
            get;
            set;
        }
        public Unit CountRate2Unit
        {
            get;
            set;
        }
        public Unit CountRateUnit
        {
            get;
            set;
        }
        public Unit DoseRateUnit
        {
            get;
            set;
        }
    }
}
