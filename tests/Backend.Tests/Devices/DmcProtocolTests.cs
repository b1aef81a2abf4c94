/*
 * Tests the DMC readers by running their own frames through a fake serial port that answers each
 * frame with the next queued reply. The reply is raised as a received-characters event, so replies
 * go through the reader's real receive path. The Framed helper rebuilds the outer framing, so the
 * tests can compare whole frames. Each reply also goes through the inner checks: reply length for
 * discovery, an inner sum for the protocol change, and CRC32 for function replies. Each reader
 * starts with the '~' answer consumed by its initialization, and Written keeps the frames in the
 * order they were sent.
 */
using System.IO.Ports;
using System.Reflection;
using System.Text;
using Sylenix.CS.Universal.Converters;
using Sylenix.ElectronicDosemeter.Dmc;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000;
using Sylenix.ElectronicDosemeter.Dmc.DmcRequests;
using Sylenix.ElectronicDosemeter.Dmc.Responses;
using Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData;
using Sylenix.ElectronicDosemeter.Dmc.Serialization;
using Sylenix.IO.Ports.ComPort;
using Sylenix.IO.Ports.Interfaces;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.Epd;
using Xunit;

namespace Backend.Tests.Devices;

/// <summary>
/// DMC G2/G3 reader: requests framed by the reader's own serializer, replies framed the same way and read
/// back through the reader's receive path.
/// </summary>
public class DmcProtocolTests
{
    /// <summary>
    /// 0x0A, the body, its byte sum as two hex characters, 0x0D (the framing CreateCommandFrame gives).
    /// </summary>
    private static byte[] Framed(string body)
    {
        // Code page 1252 is available on .NET only after this provider is registered. It is needed
        // because reply headers contain 'Æ', a single byte in that code page.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        var bytes = Encoding.GetEncoding(1252).GetBytes(body);
        return [0x0A, .. bytes, .. Encoding.ASCII.GetBytes(FrameSerializer.CalculateChecksum(bytes).ToString("X2")), 0x0D];
    }

    private static async Task<DmcReader> Initialized(AnsweringPort port)
    {
        // The port's first queued answer belongs to TryInitialize, so each test queues its replies
        // after Framed("~").
        var reader = new DmcReader(new Port { Descriptor = "COM9" }, port);
        Assert.True(await reader.TryInitialize(CancellationToken.None)); // the first answer, '~', passes the reader config check
        return reader;
    }

    [Fact]
    public async Task A_G3_dosemeter_found_by_the_discovery_poll_is_told_to_change_protocol_in_a_frame_with_two_sums()
    {
        var poll = Framed("010F02");
        var ack = Framed("0100100008" + "01004000" + "011000"); // 24 characters, no header divider
        // Answers are used in order: '~' for initialization, a full detection reply, a reply that
        // is eight characters shorter, and then the acknowledgement.
        using var reader = await Initialized(new AnsweringPort(Framed("~"), Framed("010F0023" + "01100010" + "0000000"), Framed("010F0023" + "01100010"), ack));

        var detected = Assert.IsType<DetectDmcResponse>(await reader.SendCommand(poll, TimeSpan.FromSeconds(1), CancellationToken.None));

        Assert.Equal(("01100010", ProtocolType.G3), (detected.SerialNumber, detected.ProtocolType));
        Assert.Null(await reader.SendCommand(poll, TimeSpan.FromSeconds(1), CancellationToken.None)); // a reply of another length

        var change = FrameSerializer.CreateChangeProtocolG3Frame(detected.SerialNumber);
        // Skips the leading 0x0A and drops the two checksum characters and the 0x0D, which is 4
        // bytes out of the frame length.
        var body = Encoding.ASCII.GetString(change, 1, change.Length - 4);
        // Rebuilding the frame from its body checks the outer byte sum.
        Assert.Equal(Framed(body), change);
        Assert.StartsWith("0100100008" + "01004000" + "01100010", body);
        // Skips the first 10 characters of the header. The remaining hex, up to its last two
        // characters, decodes to the raw part whose sum those two characters give.
        Assert.Equal(FrameSerializer.CalculateChecksum(HexConverter.FromString(body[10..^2])).ToString("X2"), body[^2..]); // the inner sum of the raw part
        Assert.NotNull(await reader.SendCommand(change, TimeSpan.FromSeconds(1), CancellationToken.None));
    }

    [Fact]
    public async Task A_lifetime_dose_request_is_answered_by_a_reply_whose_CRC32_is_checked()
    {
        var command = FrameSerializer.CreateCommandFrame(new DmcRequest
        {
            PayloadType = DmcPayloadType.Command,
            SerialNumber = "00123456",
            Command = DmcCommand.FunctionRequest,
            Function = new DmcFunctionRequest(DmcFunctionRequestId.READ_LIFE_DOSE)
        });
        var body = Encoding.GetEncoding(1252).GetString(command, 1, command.Length - 4);
        Assert.Equal(Framed(body), command); // the frame's byte sum
        // The payload starts after a 15-character header and stops before the 8-character CRC32
        // text, which ends the body.
        Assert.EndsWith("40000D" + FrameSerializer.CalculateCrc32(body[15..^8]), body); // '@', the id, the CRC32 of the payload

        // Command response A5, sequence, serial number, function response 09, length, reader id, status,
        // then reply id 0x0C0D (READ_LIFE_DOSE + 0x0C00), 01 and two floats.
        var payload = "A560" + "00123456" + "09" + "1C" + "FF" + "00000000" + "0C0D01"
                      + HexConverter.ToString(BitConverter.GetBytes(1.5f)) + HexConverter.ToString(BitConverter.GetBytes(90f));
        // The outer byte sum is computed over the whole body, and the CRC32 covers only the
        // payload.
        var reply = Framed("01002302500080Æ" + payload + FrameSerializer.CalculateCrc32(payload));
        // Framed recomputes the byte sum, so this frame passes the outer check. Its CRC32 still
        // belongs to the original payload and no longer matches.
        var corrupted = Framed("01002302500080Æ" + payload.Replace("1C", "1D") + FrameSerializer.CalculateCrc32(payload));
        var port = new AnsweringPort(Framed("~"), reply, corrupted);
        using var reader = await Initialized(port);

        var response = await reader.SendCommand(command, TimeSpan.FromSeconds(1), CancellationToken.None);

        // Written[0] is the frame that initialization sent, so the command is the second frame
        // recorded.
        Assert.Equal(command, port.Written[1]);
        Assert.Equal("00123456", response.SerialNumber);
        var dose = Assert.IsType<DmcLifetimeDoseReponse>(response.DmcFunctionResponse.DmcFunctionResponseData);
        Assert.Equal((1.5f, 90f), (dose.LifeDose, dose.LifeDoseMinutes));
        // The corrupted reply is dropped, so the reader returns null.
        Assert.Null(await reader.SendCommand(command, TimeSpan.FromSeconds(1), CancellationToken.None));
    }

    [Fact]
    public async Task A_session_started_over_a_previous_one_still_waits_at_its_end_until_the_dosemeter_is_removed()
    {
        using var reader = new DmcReader(new Port { Descriptor = "COM9" }, new AnsweringPort());
        var sensorType = new DmcSensorType().SensorTypes[0];
        await reader.StartSession(new DmcConnectionInfo(reader.ID, sensorType, "00123456", DmcModel.Dmc3000), CancellationToken.None);
        var second = await reader.StartSession(new DmcConnectionInfo(reader.ID, sensorType, "00123457", DmcModel.Dmc3000), CancellationToken.None);

        // The second session ends only after its device is released, so this task stays pending
        // until then.
        var ending = reader.EndSession(second, CancellationToken.None);

        Assert.False(ending.IsCompleted);
        ((DmcDevice)second).Dispose(); // the dosemeter leaves the reader
        await ending.WaitAsync(TimeSpan.FromSeconds(30));
    }

    [Fact]
    public async Task A_DMC2000_transfer_without_thresholds_completes_and_refuses_settings_of_another_type()
    {
        using var reader = new Dmc2000Reader(new Port { Descriptor = "COM9" }, new AnsweringPort());
        var device = await reader.StartSession(new DmcConnectionInfo(reader.ID, new DmcSensorType().SensorTypes[0], "123456", DmcModel.Dmc2000), CancellationToken.None);

        // Settings without thresholds must still complete the transfer on this model.
        await device.Transfer(new DmcSettings { IsTelemetryEnabled = true }, CancellationToken.None);

        await Assert.ThrowsAsync<ArgumentException>(() => device.Transfer(new EpdSettings(), CancellationToken.None));
    }

    /// <summary>
    /// Answers each frame written with the next answer, raised as received characters.
    /// </summary>
    private sealed class AnsweringPort(params byte[][] answers) : ISerialPort
    {
        /// <summary>
        /// Replies are used first in, first out, one for each complete frame written.
        /// </summary>
        private readonly Queue<byte[]> answers = new(answers);
        /// <summary>
        /// Collects bytes across Write calls until a frame is complete.
        /// </summary>
        private readonly List<byte> writing = [];
        private byte[] pending = [];

        public List<byte[]> Written { get; } = [];
        public string PortName => "COM9";
        public int BaudRate { get; set; }
        public bool IsOpen { get; private set; }
        public bool DtrEnable { get; set; }
        public bool RtsEnable { get; set; }
        public string NewLine { get; set; } = "\n";
        public int ReadTimeout { get; set; }
        /// <summary>
        /// Reports the unread part of the current reply. The reader uses it to size its reads after
        /// the event.
        /// </summary>
        public int BytesToRead => pending.Length;
        public event SerialDataReceivedEventHandler DataReceived;
        public void Open() => IsOpen = true;
        public void Close() => IsOpen = false;
        public void Dispose() { }
        public string ReadLine() => throw new NotSupportedException();
        public void DiscardInBuffer() => pending = [];
        public void DiscardOutBuffer() { }

        public int Read(byte[] buffer, int offset, int count)
        {
            // Copies from the front of the reply and keeps the rest for the next read.
            pending.AsSpan(0, count).CopyTo(buffer.AsSpan(offset));
            pending = pending[count..];
            return count;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            writing.AddRange(buffer[offset..(offset + count)]);
            // A frame is complete when its last byte is 0x0D. While no answer is queued, the frame
            // stays in writing and is neither recorded nor answered.
            if (writing[^1] != 0x0D || !answers.TryDequeue(out pending))
                return;
            Written.Add([.. writing]);
            writing.Clear();
            // The event-args constructor is not public, so reflection builds the Chars event the
            // reader listens for.
            var chars = (SerialDataReceivedEventArgs)Activator.CreateInstance(typeof(SerialDataReceivedEventArgs),
                BindingFlags.Instance | BindingFlags.NonPublic, null, [SerialData.Chars], null);
            DataReceived?.Invoke(this, chars);
        }
    }
}
