/*
 * Defines the byte layouts of the MK2 command payloads exchanged with an EPD, using
 * BinarySerialization attributes. FieldOrder fixes the wire order, and FieldCount, FieldLength and
 * FieldCrc16 tie counts, sizes and checksums to other fields. Responses derive from
 * Mk2CommandDataResponse, whose Length byte at order 0 is read before every subclass field and, in
 * the variable-size responses, sets how many data bytes follow. Several requests carry their own
 * leading length byte, with a default equal to the size of the fields after it. Beyond plain
 * layout, Mk2WriteEndSessionRequest packs alarm options and a pattern into one byte,
 * WriteZoneIdsRequestData turns zone ids into a 256-bit map with a CRC, and
 * Mk2ReadWearerIdResponse decodes nibble-packed digits.
 */
using System.Collections.Generic;
using System.Linq;
using BinarySerialization;
using Sylenix.EpdReader.CommandLayer.TruDose;
using Sylenix.EpdReader.SessionLayer.Models;
using System;

namespace Sylenix.EpdReader.CommandLayer.Mk2
{

    // MK2a comms protocol operation commands

    /// <summary>
    /// If the time specified in the EpochTimeStamp is the future, read does not take place until EpdClock reaches the specified return time
    /// Otherwise the message returns data currently held in the EPD torso that may be delayed
    /// </summary>

    internal class Mk2CountsResponse : Mk2CommandDataResponse
    {
        /// <summary>
        /// Four 32-bit counters follow the inherited Length byte, and the timestamp comes last.
        /// </summary>
        [FieldOrder(1)]
        public uint Counter_Hg1 { get; set; }
        [FieldOrder(2)]
        public uint Counter_Sg1 { get; set; }
        [FieldOrder(3)]
        public uint Counter_Fb1 { get; set; }
        [FieldOrder(4)]
        public uint Counter_Sg2 { get; set; }
        [FieldOrder(5)]
        public EpochTimeStamp Timestamp { get; set; }
    }

    /// <summary>
    /// The payload is a single EpochTimeStamp; the parameterless constructor leaves ReturnTime
    /// null, while the DateTime overload wraps the given time.
    /// </summary>
    internal class Mk2WriteReturnForRead : CommandData
    {
        public Mk2WriteReturnForRead() { }

        public Mk2WriteReturnForRead(DateTime returnTime)
        {
            this.ReturnTime = new EpochTimeStamp() { Value = returnTime };
        }

        [FieldOrder(1)]
        public EpochTimeStamp ReturnTime { get; set; }
    }

    /// <summary>
    /// Has no serialized fields, so the request adds no payload bytes.
    /// </summary>
    internal class Mk2ReadDosesRequest : CommandData
    {
        public Mk2ReadDosesRequest() { }
    }

    /// <summary>
    /// Crc is read as an ordinary field after the counts and flags; nothing in this class checks it
    /// against the data.
    /// </summary>
    internal class Mk2ReadDosesResponse : Mk2CommandDataResponse
    {
        [FieldOrder(1)]
        public uint Dose1 { get; set; }
        [FieldOrder(2)]
        public uint Dose2 { get; set; }
        [FieldOrder(3)]
        public uint TotalDose1 { get; set; }
        [FieldOrder(4)]
        public uint TotalDose2 { get; set; }
        [FieldOrder(5)]
        public ushort Knocks { get; set; }
        [FieldOrder(6)]
        public ushort Resets { get; set; }
        [FieldOrder(7)]
        public QualityFlags QualityFlags { get; set; }
        [FieldOrder(8)]
        public ushort Crc { get; set; }
    }

    internal class Mk2ReadPeakRatesResponse : Mk2CommandDataResponse
    {
        [FieldOrder(1)]
        public uint Peak1 { get; set; }
        [FieldOrder(2)]
        public uint Peak2 { get; set; }
        [FieldOrder(3)]
        public EpochTimeStamp Peak1Timestamp { get; set; }
        [FieldOrder(4)]
        public EpochTimeStamp Peak2Timestamp { get; set; }
    }

    internal class Mk2ReadDoseProfileDetailsResponse :Mk2CommandDataResponse
    {
        [FieldOrder(1)]
        public EpochTimeStamp EpdClock { get; set; }
        [FieldOrder(2)]
        public ushort Interval { get; set; }
        [FieldOrder(3)]
        public uint DoseHp10 { get; set; }
        [FieldOrder(4)]
        public uint DoseHp07 { get; set; }
        [FieldOrder(5)]
        public ushort FirstOffset { get; set; }
    }

    /// <summary>
    /// Length defaults to 3, the byte count of NumberOfBytes (1) plus Offset (2) that follow it.
    /// </summary>
    internal class Mk2ReadDoseProfileBlockRequest : CommandData
    {
        [FieldOrder(1)]
        public byte Length { get; set; } = 3;
        [FieldOrder(2)]
        public byte NumberOfBytes { get; set; }
        [FieldOrder(3)]
        public ushort Offset { get; set; }
    }

    internal class Mk2ReadDoseProfileBlockResponse : Mk2CommandDataResponse
    {
        /// <summary>
        /// The element count is bound to the inherited Length byte, so a block yields exactly
        /// Length bytes; order 2 sorts after that order-0 byte.
        /// </summary>
        [FieldOrder(2)]
        [FieldCount(nameof(Length))]
        public List<byte> Data { get; set; }
    }

    /// <summary>
    /// Ends the radiation monitoring session. The CLOCK will cease recording dose and the EPD 2.0 will cease
    /// monitoring for radiation and deliver any PDM defined shutdown actions.
    /// CLOCK will check its configuration and may restart monitoring at the next CLOCK update.
    /// </summary>
    internal class Mk2WriteEndSessionRequest : CommandData
    {
        /// <summary>
        /// The MK2 alarm option bits, which occupy the low nibble of AlarmConfig; FromAlarmConfig
        /// maps each generic flag one by one instead of casting the value across.
        /// </summary>
        [Flags]
        internal enum Mk2AlarmConfigOptions : byte
        {
            None            = 0,

            HighVolume      = (1 << 0),
            LedEnabled      = (1 << 1),
            SounderEnabled  = (1 << 2),
            LowTone         = (1 << 3)
        }

        /// <summary>
        /// Defaults to 2, the AlarmConfig and Duration bytes that follow.
        /// </summary>
        [FieldOrder(0)]
        public byte Length { get; set; } = 2;

        [FieldOrder(1)]
        public byte AlarmConfig { get; set; }
        
        [FieldOrder(2)]
        public byte Duration { get; set; }

        /// <summary>
        /// Builds the request from generic alarm settings: the four option bits go in the low
        /// nibble of AlarmConfig and the pattern is shifted into the high nibble.
        /// </summary>
        internal static Mk2WriteEndSessionRequest FromAlarmConfig(AlarmConfigOptions alarmConfig, AlarmPattern alarmPattern, ushort duration)
        {
            // LowTone is set whenever HighTone is absent. Example: HighVolume and LedEnabled with
            // HighTone set give 0x01 | 0x02 = 0x03.
            Mk2AlarmConfigOptions mk2AlarmConfig =
                (alarmConfig.HasFlag(AlarmConfigOptions.HighVolume)     ? Mk2AlarmConfigOptions.HighVolume : Mk2AlarmConfigOptions.None) |
                (alarmConfig.HasFlag(AlarmConfigOptions.LedEnabled)     ? Mk2AlarmConfigOptions.LedEnabled : Mk2AlarmConfigOptions.None) |
                (alarmConfig.HasFlag(AlarmConfigOptions.SounderEnabled) ? Mk2AlarmConfigOptions.SounderEnabled : Mk2AlarmConfigOptions.None) | 
                (!alarmConfig.HasFlag(AlarmConfigOptions.HighTone)      ? Mk2AlarmConfigOptions.LowTone : Mk2AlarmConfigOptions.None);

            // With pattern 2, AlarmConfig becomes 0x03 | 0x20 = 0x23. Duration is cast to byte and
            // keeps only its low 8 bits, so 300 becomes 44.
            Mk2WriteEndSessionRequest request = new Mk2WriteEndSessionRequest
            {
                AlarmConfig = (byte)((byte)mk2AlarmConfig | (byte)alarmPattern << 4),
                Duration = (byte) duration,
            };

            return request;
        }
    }

    /// <summary>
    /// Length at order 0 precedes every subclass field, and the variable-size responses bind their
    /// Data count to it.
    /// </summary>
    internal class Mk2CommandDataResponse : CommandDataResponse
    {
        [FieldOrder(0)]
        public byte Length { get; set; }
    }

    /// <summary>
    /// Base for requests aimed at a scratchpad address. The offset constructor assigns through the
    /// abstract Offset, so a subclass's Offset must work before that subclass's own constructor
    /// body runs.
    /// </summary>
    public abstract class ScratchpadRequest : CommandData
    {
        public ScratchpadRequest() { }

        public ScratchpadRequest(ushort offset)
        {
            this.Offset = offset;
        }

        public abstract ushort Offset { get; set; }
    }

    /// <summary>
    /// Writes a zone map to the scratchpad at ZONE_ADDRESS_OFFSET. Serialized order: TotalLength,
    /// DataLength, Offset, the zone data (version, map, CRC), then ScratchPadVersion.
    /// </summary>
    public class Mk2WriteZoneIdsRequest : ScratchpadRequest
    {        
        /// <summary>
        /// 9 + 32 = 41, which is the DataLength byte plus the 2-byte Offset plus the 38 bytes that
        /// DataLength counts.
        /// </summary>
        [FieldOrder(0)]
        public byte TotalLength = 9 + WriteZoneIdsRequestData.ZONE_MAP_SIZE;
        
        /// <summary>
        /// 6 + 32 = 38, the size of ZoneMapVersion (2), ZoneMap (32), Crc (2) and ScratchPadVersion
        /// (2).
        /// </summary>
        [FieldOrder(1)] 
        public byte DataLength = 6 + WriteZoneIdsRequestData.ZONE_MAP_SIZE;
        
        [FieldOrder(2)]
        public override ushort Offset 
        { 
            get; 
            set; 
        }

        [FieldOrder(3)]
        public WriteZoneIdsRequestData WriteZoneIdsRequestData { get; set; }

        [FieldOrder(4)]
        public ushort ScratchPadVersion { get; set; } = 1;

        /// <summary>
        /// Leaves WriteZoneIdsRequestData null and Offset at zero.
        /// </summary>
        public Mk2WriteZoneIdsRequest() : base() { }

        /// <summary>
        /// Passes the fixed zone address to the base constructor, then builds the map from the ids.
        /// </summary>
        public Mk2WriteZoneIdsRequest(byte[] zoneIds) : base(WriteZoneIdsRequestData.ZONE_ADDRESS_OFFSET)
        {
            this.WriteZoneIdsRequestData = new WriteZoneIdsRequestData(zoneIds);
        }

    }

    /// <summary>
    /// Holds the versioned zone bitmap and the checksum computed over it.
    /// </summary>
    public class WriteZoneIdsRequestData
    {
        public const ushort ZONE_ADDRESS_OFFSET = 0x35E;
        public const byte ZONE_MAP_SIZE = 32;
        public const byte ZONE_ID_LENGTH = 38;

        [FieldOrder(2)]
        public ushort ZoneMapVersion { get; set; } = 1;

        public WriteZoneIdsRequestData() : base()
        { }

        public WriteZoneIdsRequestData(byte[] zoneIds) : this()
        {
            SetZoneMap(zoneIds);
        }

        /// <summary>
        /// Builds a 32-byte bitmap with one bit per zone id 0 to 255, where id n sets bit n % 8 of
        /// byte n / 8.
        /// </summary>
        public void SetZoneMap(byte[] zoneIds)
        {
            byte[] zone_map = new byte[ZONE_MAP_SIZE];
            // Input that is all 0xFF selects every zone by filling the map with 0xFF. An empty
            // array also lands here, because All is true when there are no elements, and a null
            // array throws from All.
            if (zoneIds.All(m => m == 0xff))
            {
                Array.Fill(zone_map, (byte)0xff);
            }
            else if (zoneIds.All(m => m == 0))
            {
                // Leave the zone map empty.
            }
            else
            {
                // Mixed input: ids 0 and 255 are skipped, and duplicates set the same bit again.
                // Example: id 10 sets bit 2 of byte 1, so byte 1 becomes 0x04.
                foreach (byte zoneid in zoneIds)
                {
                    if (zoneid > 0 && zoneid < 255)
                    {
                        int mapIndex = zoneid / 8;
                        byte bit = (byte)(1 << (zoneid % 8));
                        zone_map[mapIndex] |= bit;
                    }
                }
            }
            // Replaces any earlier map. The CRC is not computed here; the FieldCrc16 attribute
            // fills Crc when serializing.
            ZoneMap = zone_map.ToList();
        }

        /// <summary>
        /// The serializer computes the checksum over these 32 bytes and stores it in Crc, which
        /// follows them on the wire.
        /// </summary>
        [FieldOrder(3)]
        [FieldCount(ZONE_MAP_SIZE)]
        [FieldCrc16(nameof(Crc), Polynomial = 0x1021, InitialValue = 0xFFFF, IsDataReflected = true, IsRemainderReflected = true, FinalXor = 0xFFFF)]
        public List<byte> ZoneMap { get; set; }

        [FieldOrder(4)]
        public ushort Crc { get; set; }
    }

    // MK2a commands

    internal class Mk2ReadStatusResponse : Mk2CommandDataResponse
    {
        [FieldOrder(1)]
        public ushort IssueCount { get; set; }
        [FieldOrder(2)]
        public uint Offtime { get; set; }
        [FieldOrder(3)]
        public OperatingStatus OperatingStatus { get; set; }
        [FieldOrder(4)]
        public ErrorStatus ErrorStatus { get; set; }
        [FieldOrder(5)]
        public AlarmStatus AlarmStatus { get; set; }
        [FieldOrder(6)]
        public OtherAlarmsStatus OtherAlarmsStatus { get; set; }
        [FieldOrder(7)]
        public byte EepromBadSectorCount { get; set; }
        [FieldOrder(8)]
        public byte Padding { get; set; }
        [FieldOrder(9)]
        public EpochTimeStamp EpdClock { get; set; }
    }

    internal class Mk2ReadEpdIndentitiesResponse : Mk2CommandDataResponse
    {
        [FieldOrder(1)]
        public uint EpdId { get; set; }
        [FieldOrder(2)]
        public ushort HardwareVersion { get; set; }
        [FieldOrder(3)]
        public ushort FirmwareVersion { get; set; }
        [FieldOrder(4)]
        public ushort FunctionFlags { get; set; }

    }

    /// <summary>
    /// Shared by Mk2ReadConfigResponse and Mk2WriteConfigRequest, so reads and writes use one field
    /// layout.
    /// </summary>
    public class Mk2Config
    {
        [FieldOrder(1)]
        public ushort CountDownTime { get; set; }
        [FieldOrder(2)]
        public EpochTimeStamp ReturnForReadTime { get; set; }
        [FieldOrder(3)]
        public ushort ChirpRate { get; set; }
        [FieldOrder(4)]
        public byte TeleBaudRate { get; set; }
        [FieldOrder(5)]
        public byte SelfTestIntervalMinutes { get; set; }
        [FieldOrder(6)]
        public byte BatteryLoadtestIntervalMinutes { get; set; }
        [FieldOrder(7)]
        public GeneralControl GeneralControl { get; set; }
        [FieldOrder(8)]
        public byte CommsTimeoutSeconds { get; set; }
        [FieldOrder(9)]
        public byte InhibitTimeoutSeconds { get; set; }
        [FieldOrder(10)]
        public ushort MinTransmitIntervalSeconds { get; set; }
        [FieldOrder(11)]
        public byte MaxTransmitIntervalCount { get; set; }
        [FieldOrder(12)]
        public byte RandomiseWindow { get; set; }
        [FieldOrder(13)]
        public ushort DoseIncThresh { get; set; }
    }

    /// <summary>
    /// Shared by ReadA2ConfigResponse and WriteA2ConfigRequest.
    /// </summary>
    public class Mk2A2Config
    {
        [FieldOrder(1)]
        public byte LowVoltageWarning { get; set; }
        [FieldOrder(2)]
        public byte HighVoltageWarning { get; set; }
        [FieldOrder(3)]
        public byte SupplyAlarm { get; set; }
        [FieldOrder(4)]
        public byte BatteryTypeDiscriminatorLevel { get; set; }
        [FieldOrder(5)]
        [FieldLength(2)]
        public ushort OffDisplay { get; set; }
        [FieldOrder(6)]
        public byte Unused1 { get; set; }
        [FieldOrder(7)]
        public byte Unused2 { get; set; }
    }

    internal class Mk2ReadConfigResponse : Mk2CommandDataResponse
    {
        [FieldOrder(1)]
        public Mk2Config Config { get; set; }
    }

    internal class Mk2WriteConfigRequest : CommandData
    {
        /// <summary>
        /// A fixed default that is not bound to the serialized size of Config, so it has to be kept
        /// in step with Mk2Config by hand.
        /// </summary>
        [FieldOrder(0)]
        public byte Length { get; set; } = 20;

        [FieldOrder(1)]
        public Mk2Config Config { get; set; }
    }

    internal class ReadA2ConfigResponse : Mk2CommandDataResponse
    {
        [FieldOrder(1)]
        public Mk2A2Config Config { get; set; }
    }
    public class WriteA2ConfigRequest : CommandData
    {
        /// <summary>
        /// 8 matches Mk2A2Config: four single bytes, the 2-byte OffDisplay and the two unused
        /// bytes.
        /// </summary>
        [FieldOrder(0)]
        public byte Length { get; set; } = 8;

        [FieldOrder(1)]
        public Mk2A2Config Config { get; set; }
    }

    // MK2a Trudose commands

    /* This command has changed significantly since the TruDose release */
    internal class Mk2ReadAlarmThresholdResponse : Mk2CommandDataResponse
    {
        /// <summary>
        /// Three 32-bit thresholds, then a Crc that is read as an ordinary field and not checked
        /// here.
        /// </summary>
        [FieldOrder(1)]
        public uint Hp10DoseWarning { get; set; }
        [FieldOrder(2)]
        public uint Hp10DoseAlarm { get; set; }
        [FieldOrder(3)]
        public uint Hp07DoseAlarm { get; set; }
        [FieldOrder(4)]
        public ushort Crc { get; set; }
    }

    /// <summary>
    /// Same field order as the read response but without the inherited Length byte; Crc carries
    /// whatever value the caller assigns.
    /// </summary>
    internal class Mk2WriteAlarmThresholdRequest : CommandData
    {
        [FieldOrder(1)]
        public uint Hp10DoseWarning { get; set; }
        [FieldOrder(2)]
        public uint Hp10DoseAlarm { get; set; }
        [FieldOrder(3)]
        public uint Hp07DoseAlarm { get; set; }
        [FieldOrder(4)]
        public ushort Crc { get; set; }
    }

    /// <summary>
    /// Six rate thresholds as on/off pairs for Hp10 warning, Hp10 alarm and Hp07 alarm, followed by
    /// a Crc.
    /// </summary>
    internal class Mk2ReadRateOffThresholdsResponse : Mk2CommandDataResponse
    {
        [FieldOrder(1)]
        public uint Hp10RateOnWarning { get; set; }

        [FieldOrder(2)]
        public uint Hp10RateOffWarning { get; set; }

        [FieldOrder(3)]
        public uint Hp10RateOnAlarm { get; set; }
        
        [FieldOrder(4)]
        public uint Hp10RateOffAlarm { get; set; }

        [FieldOrder(5)]
        public uint Hp07RateOnAlarm { get; set; }
        
        [FieldOrder(6)]
        public uint Hp07RateOffAlarm { get; set; }

        [FieldOrder(7)]
        public ushort Crc { get; set; }
    }

    /// <summary>
    /// Mirrors the read response layout without a leading Length byte.
    /// </summary>
    internal class Mk2WriteRateOffThresholdsRequest : CommandData
    {
        [FieldOrder(1)]
        public uint Hp10RateOnWarning { get; set; }

        [FieldOrder(2)]
        public uint Hp10RateOffWarning { get; set; }

        [FieldOrder(3)]
        public uint Hp10RateOnAlarm { get; set; }
        
        [FieldOrder(4)]
        public uint Hp10RateOffAlarm { get; set; }

        [FieldOrder(5)]
        public uint Hp07RateOnAlarm { get; set; }
        
        [FieldOrder(6)]
        public uint Hp07RateOffAlarm { get; set; }

        [FieldOrder(7)]
        public ushort Crc { get; set; }
    }

    /// <summary>
    /// Wearer id returned as up to 12 bytes of packed 4-bit digits.
    /// </summary>
    internal class Mk2ReadWearerIdResponse : Mk2CommandDataResponse
    {
        public const int MAX_DATA_LENGTH = 12;

        /// <summary>
        /// Caps the response at 13 bytes: the Length byte plus 12 data bytes.
        /// </summary>
        public override int? GetMaxLength()
        {
            return MAX_DATA_LENGTH + 1; // Length byte + max data length
        }

        [FieldOrder(3)]
        [FieldCount(nameof(Length))]
        public List<byte> Data { get; set; }

        /// <summary>
        /// Excluded from serialization and derived from Data on each read.
        /// </summary>
        [Ignore]
        public string WearerId
        {
            get
            {
                string wearerId = String.Empty;
                if ((Data != null) && Data.Any())
                {
                    // Two nibbles per byte: even indexes shift right by 4 for the high nibble, odd
                    // indexes by 0 for the low one. Example: Data {0x12, 0x3F} gives 1, 2, 3, 15;
                    // 15 is padding, so the result is "123".
                    int dataLength = Data.Count() * 2;
                    wearerId = String.Join("", Enumerable.Range(0, dataLength)
                                                         .Select(index => (byte)((Data[index / 2] >> (index + 1) % 2 * 4) & 0x0f))
                                                         .Where(value => !WEARER_ID_PADDING.Contains(value))
                                                         .Select(m => m.ToString()));
                }
                // Null or empty Data yields an empty string.
                return wearerId;
            }
        }

        /// <summary>
        /// Nibbles 0x0B and 0x0F are dropped wherever they occur, not only at the end.
        /// </summary>
        private readonly byte[] WEARER_ID_PADDING = new byte[] { 0x0b, 0x0f };
    }

    /// <summary>
    /// Same 13-byte cap and Length-bound Data as the wearer id response, but the bytes are left
    /// undecoded.
    /// </summary>
    internal class Mk2ReadWearerNameResponse : Mk2CommandDataResponse
    {
        public const int MAX_DATA_LENGTH = 12;

        public override int? GetMaxLength()
        {
            return MAX_DATA_LENGTH + 1; // Length byte + max data length
        }

        [FieldOrder(3)]
        [FieldCount(nameof(Length))]
        public List<byte> Data { get; set; }
    }

    /// <summary>
    /// Wraps another payload behind a byte count. FieldLength ties Length to the serialized size of
    /// Data.
    /// </summary>
    internal class Mk2WriteWithLength : CommandData
    {
        [FieldOrder(1)]
        public byte Length { get; set; }

        [FieldOrder(2)]
        [FieldLength(nameof(Length))]
        public CommandData Data { get; set; }
     }
}
