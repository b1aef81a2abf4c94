/*
 * Builds EPD frames with the reader's own classes, then parses them back to check that each value
 * survives the round trip. Frame nests a command inside a data control message, a session and an
 * addressed FrameData, then serializes it for a frame type. Read unframes from a memory stream and
 * is given the same frame type, so both sides agree on the layout. The last test drives the Mk2
 * profile block processor directly, with no framing.
 */
using Sylenix.EpdReader;
using Sylenix.EpdReader.CommandLayer;
using Sylenix.EpdReader.CommandLayer.Mk2;
using Sylenix.EpdReader.CommandLayer.TruDose;
using Sylenix.EpdReader.Extensions;
using Sylenix.EpdReader.Framing;
using Sylenix.EpdReader.SessionLayer;
using Sylenix.EpdReader.SessionLayer.Models;
using Xunit;
using TruDoseCommandId = Sylenix.EpdReader.CommandLayer.TruDose.CommandId;
using Mk2CommandId = Sylenix.EpdReader.CommandLayer.Mk2.CommandId;

namespace Backend.Tests.Devices;

/// <summary>
/// EPD frames built with the reader's own classes and read back from the bytes.
/// </summary>
public class EpdFramingTests
{
    /// <summary>
    /// The isResponse flag goes on the control message only; the command carries its own flags, set
    /// by the Command constructor.
    /// </summary>
    private static byte[] Frame(uint address, bool isResponse, FrameType frameType, Command command) =>
        new FrameData(address, new Session(new ControlMessage(ControlMessageId.Data, isResponse), new CommandSessionData(command))).ToBytes(frameType);

    /// <summary>
    /// The frame type is supplied through a callback, so the parser is told the type rather than
    /// working it out from the bytes.
    /// </summary>
    private static Task<FrameData> Read(byte[] bytes, FrameType frameType) =>
        new MemoryStream(bytes).UnFrameAsync(CancellationToken.None, () => frameType);

    [Fact]
    public async Task A_TruDose_read_response_comes_back_with_its_id_read_flag_and_payload()
    {
        var counts = new ReadCountsResponse { Counters = [new CounterValue { Id = CounterType.Counter_Hg1, Value = 1234 }] };
        var bytes = Frame(123456, true, FrameType.Command, new Command(TruDoseCommandId.CountsId, counts, true));

        var frame = await Read(bytes, FrameType.Command);

        Assert.Equal(123456u, frame.Address.Address);
        var command = Assert.Single(((CommandSessionData)frame.Session.Data).CommandList);
        Assert.Equal(TruDoseCommandId.CountsId, command.CommandId.CommandId);
        // The read and response flags are both expected back, along with the generation, which
        // comes from the TruDose id type.
        Assert.True(command.CommandId.IsReadRequest);
        Assert.True(command.CommandId.IsResponse);
        Assert.Equal(EpdGeneration.TruDose, command.CommandId.EpdType);
        var counter = Assert.Single(Assert.IsType<ReadCountsResponse>(command.Data).Counters);
        Assert.Equal((CounterType.Counter_Hg1, 1234u), (counter.Id, counter.Value));
    }

    [Fact]
    public async Task A_Mk2_request_in_a_full_frame_keeps_its_one_byte_id_and_zone_map()
    {
        // Discovery is used here where the TruDose test uses Command, so both frame types get a
        // round trip.
        var bytes = Frame(0xABCDEF12, false, FrameType.Discovery, new Command(Mk2CommandId.Write_ScratchPad, new Mk2WriteZoneIdsRequest([3, 10])));

        var frame = await Read(bytes, FrameType.Discovery);

        Assert.Equal(0xABCDEF12u, frame.Address.Address);
        var command = Assert.Single(((CommandSessionData)frame.Session.Data).CommandList);
        Assert.Equal(Mk2CommandId.Write_ScratchPad, command.CommandId.Mk2CommandId);
        Assert.Equal(EpdGeneration.Mk2, command.CommandId.EpdType);
        var zoneMap = Assert.IsType<Mk2WriteZoneIdsRequest>(command.Data).WriteZoneIdsRequestData.ZoneMap;
        // Zone 3 is expected as bit 3 of the first byte (8) and zone 10 as bit 2 of the second
        // byte (10 − 8 = 2, value 4).
        Assert.Equal([0b0000_1000, 0b0000_0100], zoneMap.Take(2));
    }

    [Fact]
    public async Task A_Mk2_dose_threshold_write_comes_back_as_the_dose_threshold_layout()
    {
        var request = new Mk2WriteAlarmThresholdRequest { Hp10DoseWarning = 64, Hp10DoseAlarm = 128, Hp07DoseAlarm = 192 };
        var bytes = Frame(0xABCDEF12, false, FrameType.Discovery, new Command(Mk2CommandId.Write_AlarmDoseThreshold, request));

        var frame = await Read(bytes, FrameType.Discovery);

        var command = Assert.Single(((CommandSessionData)frame.Session.Data).CommandList);
        // The dose-threshold id must decode to the threshold request type carrying the same three
        // values, so the id picks the payload layout.
        var thresholds = Assert.IsType<Mk2WriteAlarmThresholdRequest>(command.Data);
        Assert.Equal((64u, 128u, 192u), (thresholds.Hp10DoseWarning, thresholds.Hp10DoseAlarm, thresholds.Hp07DoseAlarm));
    }

    [Fact]
    public async Task A_frame_whose_CRC_does_not_match_is_refused()
    {
        var bytes = Frame(123456, true, FrameType.Command, new Command(TruDoseCommandId.CountsId, new ReadCountsResponse { Counters = [] }, true));
        // Only one bit changes, so the frame still parses but its checksum no longer matches.
        bytes[1] ^= 0x01; // first address byte, 0x40, which is no frame token either way

        await Assert.ThrowsAsync<InvalidOperationException>(() => Read(bytes, FrameType.Command));
    }

    [Fact]
    public void A_Mk2_dose_profile_ends_where_its_end_marker_starts()
    {
        var processor = new EpdDeviceProfileExtensions.Mk2ProfileBlockProcessor(new Mk2ReadDoseProfileDetailsResponse { EpdClock = new EpochTimeStamp() }, TimeSpan.Zero);

        // Bytes 5, 1 and 2 come before sixteen 0xFF bytes and a trailing 0x11, so History must
        // stop just before the first 0xFF.
        Assert.False(processor.ProcessBlock(new Mk2ReadDoseProfileBlockResponse { Data = [0x05, 0x01, 0x02, .. Enumerable.Repeat((byte)0xFF, 16), 0x11] }));
        Assert.Equal([0x05, 0x01, 0x02], processor.History);
    }
}
