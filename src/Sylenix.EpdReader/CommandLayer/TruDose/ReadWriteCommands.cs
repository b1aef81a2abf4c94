/*
 * Gives the wire layout of the TruDose read and write payloads. Each class is a CommandData or
 * CommandDataResponse whose FieldOrder attributes set the byte order, and BinarySerializer takes
 * lengths and counts from the fields named by the FieldLength and FieldCount bindings. Requests
 * with value constructors let callers build a payload from plain values, and the parameterless
 * constructors let the serializer create instances when reading.
 */
using BinarySerialization;
using System;
using System.Collections.Generic;
using Sylenix.EpdReader.CommandLayer.Mk2;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    // Payloads of the TruDose read and write commands that have no file of their own. Like the
    // others, they carry no length byte of their own; counts go before the lists they count.

    public class CounterValue
    {
        /// <summary>
        /// Each counter is its id followed by a four-byte value.
        /// </summary>
        [FieldOrder(1)]
        public CounterType Id { get; set; }

        [FieldOrder(2)]
        public uint Value { get; set; }
    }

    /// <summary>
    /// It has no fields, so the request is the command id alone.
    /// </summary>
    public class ReadCountsRequest : CommandData
    {
    }

    public class ReadCountsResponse : CommandDataResponse
    {
        /// <summary>
        /// On reading, this byte gives how many CounterValue entries follow, from 0 to 255.
        /// </summary>
        [FieldOrder(1)]
        public byte NumberOfCounters { get; set; }

        [FieldOrder(2), FieldCount(nameof(NumberOfCounters))]
        public List<CounterValue> Counters { get; set; }
    }

    /// <summary>
    /// Same layout as ReadCountsResponse; only the type differs.
    /// </summary>
    public class ReadBaselineCountsResponse : ReadCountsResponse
    {
    }

    public class ReadDosesRequest : CommandData
    {
    }

    public class ReadTotalDosesResponse : ReadDosesResponse
    {
    }

    public class ReadRealTimeClockResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public EpochTimeStamp TimeStamp { get; set; }
    }

    public class WriteTimestampRequest : CommandData
    {
        public WriteTimestampRequest() { }

        public WriteTimestampRequest(DateTime timestamp)
        {
            // The DateTime goes into the stamp's Value property, whereas the due date request
            // below builds its stamp from seconds since the epoch.
            TimeStamp = new EpochTimeStamp { Value = timestamp };
        }

        [FieldOrder(1)]
        public EpochTimeStamp TimeStamp { get; set; }
    }

    public class ReadMaxStayTimeResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public ushort MaxStayTime { get; set; }
    }

    public class WriteMaxStayTimeRequest : CommandData
    {
        public WriteMaxStayTimeRequest() { }

        public WriteMaxStayTimeRequest(ushort maxStayTime)
        {
            MaxStayTime = maxStayTime;
        }

        [FieldOrder(1)]
        public ushort MaxStayTime { get; set; }
    }

    public class WriteCalibrationDueDateRequest : CommandData
    {
        public WriteCalibrationDueDateRequest() { }

        public WriteCalibrationDueDateRequest(uint secondsSinceEpoch)
        {
            DueDate = new EpochTimeStamp(secondsSinceEpoch);
        }

        [FieldOrder(1)]
        public EpochTimeStamp DueDate { get; set; }
    }

    /// <summary>
    /// On and off (EPD power, chirp) as one byte, 1 for on.
    /// </summary>
    public class WriteStateValueRequest : CommandData
    {
        public WriteStateValueRequest() { }

        public WriteStateValueRequest(bool state)
        {
            State = state;
        }

        /// <summary>
        /// The bool takes one byte on the wire.
        /// </summary>
        [FieldOrder(1)]
        public bool State { get; set; }
    }

    public class WriteProtectedSessionRequest : CommandData
    {
        public WriteProtectedSessionRequest() { }

        public WriteProtectedSessionRequest(bool enable)
        {
            Enable = enable;
        }

        [FieldOrder(1)]
        public bool Enable { get; set; }
    }

    public class ReadTelemetryStateRequest : CommandData
    {
        [FieldOrder(1)]
        public TelemetryMode TelemetryMode { get; set; }
    }

    public class ReadTelemetryStateResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public TelemetryMode TelemetryMode { get; set; }

        [FieldOrder(2)]
        public byte Enable { get; set; }

        /// <summary>
        /// Not serialized; it is read from Enable, and any value other than 1, such as 2, counts as
        /// off.
        /// </summary>
        [Ignore]
        public bool IsEnabled => Enable == 1;
    }

    public class WriteTelemetryStateRequest : CommandData
    {
        public WriteTelemetryStateRequest() { }

        public WriteTelemetryStateRequest(TelemetryMode telemetryMode, bool enable)
        {
            TelemetryMode = telemetryMode;
            // Stored as 1 for on and 0 for off, which is what IsEnabled on the response checks.
            Enable = (byte)(enable ? 1 : 0);
        }

        [FieldOrder(1)]
        public TelemetryMode TelemetryMode { get; set; }

        [FieldOrder(2)]
        public byte Enable { get; set; }
    }

    public class ReadAccessCodeRequest : CommandData
    {
        [FieldOrder(1)]
        public TruDoseAccessLevel AccessLevel { get; set; }
    }

    /// <summary>
    /// The code comes AES encrypted; it is empty when the level is already granted.
    /// </summary>
    public class ReadAccessCodeResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public bool IsAlreadyGranted { get; set; }

        /// <summary>
        /// The number of EncryptedCode bytes that follow.
        /// </summary>
        [FieldOrder(2)]
        public byte Length { get; set; }

        [FieldOrder(3), FieldLength(nameof(Length))]
        public byte[] EncryptedCode { get; set; }
    }

    public class WriteAccessLevelRequest : CommandData
    {
        /// <summary>
        /// Written before DecryptedCode and gives its length, so the two must agree.
        /// </summary>
        [FieldOrder(1)]
        public byte Length { get; set; }

        [FieldOrder(2), FieldLength(nameof(Length))]
        public byte[] DecryptedCode { get; set; }
    }

    public class ReadBacklightEnableResponse : CommandDataResponse
    {
        /// <summary>
        /// Kept as the raw byte, with no conversion to bool.
        /// </summary>
        [FieldOrder(1)]
        public byte State { get; set; }
    }

    public class WriteBacklightEnableRequest : CommandData
    {
        [FieldOrder(1)]
        public byte EnableDisable { get; set; }
    }

    /// <summary>
    /// The back light period in seconds.
    /// </summary>
    public class ReadBacklightPeriodResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public byte Period { get; set; }
    }

    public class WriteBacklightPeriodRequest : CommandData
    {
        /// <summary>
        /// One byte, so the period runs from 0 to 255.
        /// </summary>
        [FieldOrder(1)]
        public byte Period { get; set; }
    }

    public class ReadOffModeDisplayResponse : CommandDataResponse
    {
        [FieldOrder(1)]
        public OffModeDisplayId DisplayId { get; set; }

        [FieldOrder(2)]
        public byte Enabled { get; set; }
    }

    public class WriteOffModeDisplayRequest : CommandData
    {
        [FieldOrder(1)]
        public OffModeDisplayId DisplayId { get; set; }

        [FieldOrder(2)]
        public byte EnableDisable { get; set; }
    }

    public class WriteGraphicSizeRequest : CommandData
    {
        [FieldOrder(1)]
        public byte Id { get; set; }

        /// <summary>
        /// XSize and YSize each fit in one byte, so neither can exceed 255.
        /// </summary>
        [FieldOrder(2)]
        public byte XSize { get; set; }

        [FieldOrder(3)]
        public byte YSize { get; set; }
    }

    /// <summary>
    /// One chunk of a graphic, written at Offset bytes into it.
    /// </summary>
    public class WriteGraphicDataRequest : CommandData
    {
        [FieldOrder(1)]
        public byte Id { get; set; }

        /// <summary>
        /// A two-byte offset, so a chunk can start up to 65535 bytes into the graphic.
        /// </summary>
        [FieldOrder(2)]
        public ushort Offset { get; set; }

        /// <summary>
        /// A chunk holds at most 255 bytes; a 600-byte graphic goes as three requests of 200 bytes
        /// at offsets 0, 200 and 400.
        /// </summary>
        [FieldOrder(3)]
        public byte Length { get; set; }

        [FieldOrder(4), FieldLength(nameof(Length))]
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// The zone map written to the scratchpad at the same offset and in the same layout as on Mk2,
    /// without Mk2's length bytes.
    /// </summary>
    public class WriteZoneIdsRequest : ScratchpadRequest
    {
        public WriteZoneIdsRequest() : base() { }

        /// <summary>
        /// Passes the zone map's scratchpad offset to the base and wraps the ids in the request
        /// data.
        /// </summary>
        public WriteZoneIdsRequest(byte[] zoneIds) : base(WriteZoneIdsRequestData.ZONE_ADDRESS_OFFSET)
        {
            WriteZoneIdsRequestData = new WriteZoneIdsRequestData(zoneIds);
        }

        /// <summary>
        /// Overridden here so that the offset carries FieldOrder 1 and goes first.
        /// </summary>
        [FieldOrder(1)]
        public override ushort Offset { get; set; }

        /// <summary>
        /// A fixed default that is not worked out from the data, so it is the same for every
        /// request; the sum has to fit in one byte.
        /// </summary>
        [FieldOrder(2)]
        public byte DataLength { get; set; } = 6 + WriteZoneIdsRequestData.ZONE_MAP_SIZE;

        [FieldOrder(3)]
        public WriteZoneIdsRequestData WriteZoneIdsRequestData { get; set; }

        /// <summary>
        /// Written after the zone data; new requests carry version 1.
        /// </summary>
        [FieldOrder(4)]
        public ushort ScratchPadVersion { get; set; } = 1;
    }
}
