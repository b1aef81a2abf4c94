/*
 * Defines the request and response payloads for device commands, laid out for BinarySerialization
 * by their FieldOrder attributes. Request types derive from CommandData and responses from
 * CommandDataResponse, and some responses give a fixed GetMaxLength. Where a FieldCount binding
 * names a count property, that count is serialized before its list and sets how many entries are
 * read back. Timestamps go through EpochTimeStamp, which writes its own four bytes: seconds since
 * 2000-01-01 UTC with the top bit carrying an RTC-valid flag.
 */
using BinarySerialization;
using QualaNor.SensorTypes.Epd.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    // 0x08
    public class WriteTestSoundRequest : CommandData
    {
        /// <summary>
        /// Count defaults to 1 and is serialized ahead of the sound settings; neither constructor
        /// changes it.
        /// </summary>
        [FieldOrder(1)]
        public byte Count { get; set; } = 1;

        public WriteTestSoundRequest() { }

        public WriteTestSoundRequest(byte pattern, byte volume, byte tone, float durationHalfSeconds)
        {
            Pattern = pattern;
            Volume = volume;
            Tone = tone;
            DurationHalfSeconds = durationHalfSeconds;
        }

        [FieldOrder(2)]
        public byte Pattern { get; set; }

        [FieldOrder(3)]
        public byte Volume { get; set; }

        [FieldOrder(4)]
        public byte Tone { get; set; }

        [FieldOrder(5)]
        public float DurationHalfSeconds { get; set; }
    }

    // 0x10
    public class ReadDosesResponse : CommandDataResponse
    {
        /// <summary>
        /// Returns a fixed 15 for this response; ReadPeakRatesResponse returns 19 and
        /// ReadTaskIdResponse returns 64.
        /// </summary>
        public override int? GetMaxLength() => 15;

        [FieldOrder(1)]
        public EpochTimeStamp Timestamp { get; set; }

        [FieldOrder(2)]
        public byte NumberOfDoses { get; set; }

        /// <summary>
        /// On deserialization NumberOfDoses, read just before, sets how many MeasurandValue entries
        /// are read.
        /// </summary>
        [FieldOrder(3), FieldCount(nameof(NumberOfDoses))]
        public List<MeasurandValue> Doses { get; set; }
    }

    public class MeasurandValue
    {
        [FieldOrder(1)]
        public MeasurandType Id { get; set; }

        [FieldOrder(2)]
        public float Value { get; set; }
    }

    // 0x20
    public class ReadPeakRatesRequest : CommandData
    {
        [FieldOrder(1)]
        public byte NumberOfRates { get; set; }

        [FieldOrder(2), FieldCount(nameof(NumberOfRates))]
        public List<MeasurandType> MeasurandIds { get; set; }
    }

    // 0x20
    public class ReadPeakRatesResponse : CommandDataResponse
    {
        public override int? GetMaxLength() => 19;

        [FieldOrder(1)]
        public byte NumberOfRates { get; set; }

        /// <summary>
        /// FieldOrder values only rank the fields, so the skipped 2 still places PeakRates directly
        /// after NumberOfRates.
        /// </summary>
        [FieldOrder(3), FieldCount(nameof(NumberOfRates))]
        public List<PeakRate> PeakRates { get; set; }
    }

    public class PeakRate
    {
        [FieldOrder(1)]
        public MeasurandType Id { get; set; }

        [FieldOrder(2)]
        public float Value { get; set; }

        [FieldOrder(3)]
        public EpochTimeStamp Timestamp { get; set; }
    }

    // 0x30
    public class ReadDoseProfileConfigResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public float DoseIncrement { get; set; }

        [FieldOrder(2)]
        public ushort IntervalSeconds { get; set; }

        [FieldOrder(3)]
        public byte NumberOfMeasurands { get; set; }

        [FieldOrder(4), FieldCount(nameof(NumberOfMeasurands))]
        public List<MeasurandType> MeasurandIds { get; set; }
    }

    // 0x31
    public class ReadDoseProfileStartIndexRequest : CommandData
    {
        [FieldOrder(1)]
        public EpochTimeStamp StartTime { get; set; }

        [FieldOrder(2)]
        public EpochTimeStamp EndTime { get; set; }
    }

    // 0x31
    public class ReadDoseProfileStartIndexResponse : CommandDataResponse
    {
        /// <summary>
        /// Signed, unlike the ushort StartIndex sent in ReadDoseProfileByIndexRequest, so values
        /// above 32767 read back as negative.
        /// </summary>
        [FieldOrder(1)]
        public short StartIndex { get; set; }

        [FieldOrder(2)]
        public ushort NumberOfRecords { get; set; }
    }

    // 0x32
    public class ReadDoseProfileByIndexRequest : CommandData
    {
        [FieldOrder(1)]
        public ushort StartIndex { get; set; }

        [FieldOrder(2)]
        public byte NumberOfRecords { get; set; }
    }

    public class ReadDoseProfileByIndexResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public short StartIndex { get; set; }

        [FieldOrder(2)]
        public byte NumberOfRecords { get; set; }

        [FieldOrder(3), FieldCount(nameof(NumberOfRecords))]
        public List<DoseProfileRecord> DoseProfileRecords { get; set; }
    }

    public class DoseProfileRecord
    {
        /// <summary>
        /// RecordType takes 5 bits and MeasurandId the next 3, so the pair fills one byte and
        /// MeasurandId can only carry values 0 to 7.
        /// </summary>
        [FieldOrder(1)]
        [FieldBitLength(5)]
        public RecordType RecordType { get; set; }

        [FieldOrder(2)]
        [FieldBitLength(3)]
        public MeasurandType MeasurandId { get; set; }

        [FieldOrder(3)]
        public EpochTimeStamp TimeStamp { get; set; }
        
        [FieldOrder(4)]
        public float Value { get; set; }
    }

    public class EpochTimeStamp : IBinarySerializable
    {
        /// <summary>
        /// Base instant for every conversion in this class; AddSeconds from it keeps
        /// DateTimeKind.Utc on Value.
        /// </summary>
        internal static readonly DateTime epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Bit 31 of the stored word, so only the low 31 bits hold seconds, which covers about 68
        /// years after the epoch.
        /// </summary>
        const uint RTC_FLAG_MASK = 1u << 31;

        /// <summary>
        /// The Ignore attributes keep the serializer off these members, so only Serialize and
        /// Deserialize decide the wire form.
        /// </summary>
        [Ignore]
        public bool RtcValidFlag = false;

        [Ignore]
        public DateTime Value = new DateTime();

        public EpochTimeStamp() { }

        public EpochTimeStamp(uint secondsSinceEpoch)
        {
            Value = epoch.AddSeconds(secondsSinceEpoch);
        }

        /// <summary>
        /// The cast drops fractional seconds, so a Value of 90.7 s after the epoch becomes 90.
        /// </summary>
        [Ignore]
        internal uint SecondsSinceEpoch => (uint)(Value - epoch).TotalSeconds;

        /// <summary>
        /// Writes one uint through BinaryWriter, so the output is four bytes whatever endianness is
        /// passed in.
        /// </summary>
        public void Serialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
        {
            using (var writer = new BinaryWriter(stream))
            { 
                uint buffer = SecondsSinceEpoch;
                // XOR sets bit 31 because SecondsSinceEpoch stays below 2^31 within the range
                // above; for 60 s with the flag set, 0x0000003C becomes 0x8000003C.
                if (RtcValidFlag)
                    buffer ^= RTC_FLAG_MASK;

                writer.Write(buffer);
            }
        }

        public void Deserialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
        {
            using (var reader = new BinaryReader(stream))
            {
                uint buffer = reader.ReadUInt32();
                // The flag is taken from bit 31 before the bit is cleared, so 0x8000003C gives
                // RtcValidFlag true and 60 seconds.
                RtcValidFlag = (buffer & RTC_FLAG_MASK) == RTC_FLAG_MASK;

                // Clearing the bit first keeps it from being added as about 68 years of seconds.
                if (RtcValidFlag)
                    buffer ^= RTC_FLAG_MASK;

                Value = epoch.AddSeconds(buffer);
            }
        }
    }

    /// <summary>
    /// Declares no members; it only separates response payloads from request payloads.
    /// </summary>
    public abstract class CommandDataResponse : CommandData
    {
    }

    /// <summary>
    /// Declares no fields of its own, for commands whose request carries no data.
    /// </summary>
    public class EmptyRequest : CommandData
    {
    }

    public class EmptyResponse : CommandDataResponse
    {
    }

    // 0xFF
    public class ErrorResponse : CommandDataResponse
    {
        public CommandId RequestCommandId { get; set; }
    }

    // 0x12
    public class ReadStatusResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public OperatingStatus OperatingStatus { get; set; }

        [FieldOrder(2)]
        public ErrorStatus ErrorStatus { get; set; }

        [FieldOrder(3)]
        public AlarmStatus AlarmStatus { get; set; }

        [FieldOrder(4)]
        public ushort IssueCount { get; set; }

        [FieldOrder(5)]
        public ushort FaultCode { get; set; }

        [FieldOrder(6)]
        public byte MeasurementAlarmsCount { get; set; }

        [FieldOrder(7), FieldCount(nameof(MeasurementAlarmsCount))]
        public MeasurementAlarm[] MeasurementAlarms { get; set; }
    }

    // 0x13
    public class ReadEpdIndentitiesResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public uint EpdId { get; set; }

        [FieldOrder(2)]
        public IdentityEpdType EpdVariant { get; set; }

        /// <summary>
        /// Version takes three bytes plus a ushort, five in all; FieldLength bounds MarkNumber to
        /// four bytes and FirmwareVersion to five.
        /// </summary>
        [FieldOrder(3), FieldLength(4)]
        public Version MarkNumber { get; set; }

        [FieldOrder(4)]
        public uint Capabilities { get; set; }

        [FieldOrder(5), FieldLength(5)]
        public Version FirmwareVersion { get; set; }

        /// <summary>
        /// RevisionString has no length binding attached, so RevisionLength is read as a separate
        /// byte.
        /// </summary>
        [FieldOrder(6)]
        public byte RevisionLength { get; set; }

        [FieldOrder(7)]
        public string RevisionString { get; set; }
    }

    public class Version
    {
        [FieldOrder(1)]
        public byte Major { get; set; }

        [FieldOrder(2)]
        public byte Minor { get; set; }

        [FieldOrder(3)]
        public byte Revision { get; set; }

        [FieldOrder(4)]
        public virtual ushort Build { get; set; }
    }

    public class MeasurementAlarm
    {
        [FieldOrder(1)]
        public byte MeasurandId { get; set; }

        [FieldOrder(2)]
        public ushort AlarmStatus { get; set; }
    }

    // 0x14
    public class ReadQualityDataResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public byte PowerCycles { get; set; }

        [FieldOrder(2)]
        public byte Knocks { get; set; }

        [FieldOrder(3)]
        public QualityFlags QualityFlags { get; set; }
    }

    public class ReadChirpStatusRequest : CommandData
    {
        [FieldOrder(1)]
        public byte KeyId { get; set; }
    }

    public class ReadChirpStatusResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public byte Enable { get; set; }
    }

    // 0x01
    public class ReadTaskIdRequest : CommandData
    {
        [FieldOrder(1)]
        public TaskIdType TaskIdType { get; set; }
    }

    public class ReadTaskIdResponse : CommandDataResponse
    {
        /// <summary>
        /// Matches WriteTaskIdRequest.MAX_LENGTH.
        /// </summary>
        public override int? GetMaxLength() => 64;

        [FieldOrder(1)]
        public TaskIdType TaskIdType { get; set; }

        [FieldOrder(2)]
        public byte Length { get; set; }

        /// <summary>
        /// Length is a byte count, read before Data, that sets how many bytes follow.
        /// </summary>
        [FieldOrder(3), FieldCount(nameof(Length))]
        public List<byte> Data { get; set; }
    }

    public class WriteTaskIdRequest : CommandData
    {
        public const int MAX_LENGTH = 64;

        public WriteTaskIdRequest() { }

        /// <summary>
        /// Enumerates TaskId once into a new list, so a null TaskId throws from ToList before any
        /// check runs.
        /// </summary>
        public WriteTaskIdRequest(TaskIdType taskIdType, IEnumerable<byte> TaskId)
        {
            TaskIdType = taskIdType;

            Data = TaskId.ToList();

            // && binds before ||, so a 0x00 terminator is appended to an empty list or to a list
            // of 1 to 63 bytes whose last byte is not zero. {0x12, 0x34} becomes {0x12, 0x34,
            // 0x00} with Length 3, and empty input becomes {0x00} with Length 1. An unterminated
            // list of exactly 64 bytes is left as it is.
            if (Data.Count == 0 || Data.Count > 0 && Data.Count < MAX_LENGTH && Data.LastOrDefault() != 0x00)
                Data.Add(0x00);

            // Only input longer than 64 bytes reaches this throw, because the append above never
            // grows a list past 64.
            if (Data.Count > MAX_LENGTH)
                throw new System.ArgumentException($"TaskId is too long ({Data.Count}). it must be shorter than {MAX_LENGTH}");

            // The check above keeps Count at 64 or below, so the byte cast cannot wrap.
            Length = (byte)Data.Count;
        }

        [FieldOrder(1)]
        public TaskIdType TaskIdType { get; set; }

        [FieldOrder(2)]
        public byte Length { get; set; }

        [FieldOrder(3), FieldCount(nameof(Length))]
        public List<byte> Data { get; set; }
    }

    public class ReadAlarmThresholdsRequest : CommandData
    {
        public ReadAlarmThresholdsRequest() { }

        /// <summary>
        /// Sets only MeasurandId, so NumberOfThresholds stays 0 and ThresholdIds stays null unless
        /// the caller sets them.
        /// </summary>
        public ReadAlarmThresholdsRequest(MeasurandType measurandId)
        {
            MeasurandId = measurandId;
        }

        [FieldOrder(1)]
        public MeasurandType MeasurandId { get; set; }

        [FieldOrder(2)]
        public byte NumberOfThresholds { get; set; }

        [FieldOrder(3), FieldCount(nameof(NumberOfThresholds))]
        public List<ThresholdType> ThresholdIds { get; set; }
    }
}
