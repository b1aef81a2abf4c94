/*
 * Runs the Bluetooth receive paths against fakes and checks what comes out of them. A response
 * producer is fed JSON text lines through a channel. An interop layer reads CRC8-checked binary
 * frames from a fake serial port whose pipe answers every written request. Both paths end in the
 * RadFlash advertisement parser. A fake adapter built on subjects lets the receiver tests switch
 * power, count live scans and feed repeated payloads.
 */
using System.Data.HashFunction.CRC;
using System.IO.Pipelines;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Threading.Channels;
using MessagePack;
using MessagePack.Resolvers;
using BraviTra.ComPort.Bluetooth;
using BraviTra.Telemetry.Bluetooth;
using Newtonsoft.Json;
using Plugin.BluetoothLE;
using Sylenix.CS.Models;
using Sylenix.CS.Universal.Converters;
using Sylenix.IO.Bluetooth;
using Sylenix.IO.Bluetooth.Advertisements.RadFlash;
using Sylenix.IO.Bluetooth.BleuIo;
using Sylenix.IO.Bluetooth.BleuIo.Internal;
using Sylenix.IO.Bluetooth.BleuIo.Reponses;
using Sylenix.IO.Bluetooth.Nrf52.Internal;
using Sylenix.IO.Ports.ComPort;
using Xunit;

namespace Backend.Tests.Devices;

/// <summary>
/// Bluetooth adapters: the BleuIO dongle's text lines and the nRF52 adapter's binary frames, down to the
/// RadFlash advertisement parser. Its receiver tests set the client's process-wide NotifyPropertyChanged.IsGuiThreadFunc,
/// so they run in the client's collection.
/// </summary>
[Collection("Client")]
public class BluetoothProtocolTests
{
    [Fact]
    public async Task A_BleuIo_scan_line_split_over_reads_gives_a_RadFlash_advertisement_and_an_error_ack_fails()
    {
        // Each AD structure begins with a length byte that counts its type byte and data. 8 covers
        // type 0x09 (complete local name) plus the seven name bytes, and 7 covers type 0xFF
        // (manufacturer data) plus six data bytes.
        byte[] record = [8, 0x09, .. "RF#1234"u8, 7, 0xFF, 0xFF, 0x02, 0x00, 0x50, 0x01, 0x02]; // name, then Silicon Labs id and product 0x50
        // Two CRLF-terminated JSON lines: a scan result whose data field is the record in hex, and
        // an acknowledgement for command 2 that carries an error.
        var lines = "{\"SF\":1,\"rssi\":-60,\"addr\":\"AA:BB:CC:DD:EE:01\",\"type\":0,\"data\":\"" + HexConverter.ToString(record) + "\"}\r\n"
                    + "{\"A\":2,\"err\":9,\"errMsg\":\"busy\"}\r\n";
        var source = Channel.CreateUnbounded<byte[]>();
        // Cutting at 40 characters ends the first read at "AA:BB:CC:DD:E", inside the address. The
        // producer must join the two reads before it can split the lines.
        source.Writer.TryWrite(Encoding.ASCII.GetBytes(lines[..40]));
        source.Writer.TryWrite(Encoding.ASCII.GetBytes(lines[40..]));
        var producer = new ResponseProducer();
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
        // Process runs in the background until the token ends, and it routes the scan line and the
        // acknowledgement to separate channel readers.
        _ = producer.Process(source.Reader, cts.Token);

        var scan = JsonConvert.DeserializeObject<AdvertisementResponse>((await producer.ScanChannelReader.ReadAsync(cts.Token)).ResponseData);
        var data = new BluetoothAdvertisementData(scan.BluetoothAddress);
        // Decodes the AD structures from the raw bytes into the advertisement data, which fills
        // the local name and manufacturer data that the parser reads.
        InternalScanRecord.Update(scan.DataBytes, data);
        var ack = await producer.ResponseChannelReader.ReadAsync(cts.Token);

        Assert.True(new RadFlashAdvertisementParser().TryParse(new BluetoothScanResult(scan.rssi, data, scan.BluetoothAddress), out var advertisement));
        // The serial number is the part of "RF#1234" after the prefix, and the colon-separated
        // address becomes the integer 0xAABBCCDDEE01.
        Assert.Equal(("1234", 0xAABBCCDDEE01ul), (advertisement.SerialNumber, advertisement.BluetoothAddress));
        Assert.Equal((2, false, "busy"), (ack.CommandIndex, ack.Success, ack.ErrorMessage));
        // Index 3 of the manufacturer data holds the 0x50 product byte from the record, so only
        // that byte changes.
        data.ManufacturerData[3] = 0x51; // another product of the same radio maker
        Assert.False(new RadFlashAdvertisementParser().TryParse(new BluetoothScanResult(scan.rssi, data, scan.BluetoothAddress), out _));
    }

    /// <summary>
    /// The generated resolver is tried first, and StandardResolver handles any type it does not
    /// know.
    /// </summary>
    private static readonly MessagePackSerializerOptions Nrf52Options = MessagePackSerializerOptions.Standard
        .WithResolver(CompositeResolver.Create(GeneratedMessagePackResolver.Instance, StandardResolver.Instance));

    [Fact]
    public async Task An_nRF52_scan_result_and_request_response_pass_their_CRC8_and_a_wrong_CRC8_is_refused()
    {
        var crc8 = CRCFactory.Instance.Create(CRCConfig.CRC8);
        byte crcXor = 0;
        // Builds one inbound frame: the message type byte, then the MessagePack body, then a CRC8
        // over both. That whole run is escaped and wrapped in the 0xC1 and 0xF7 markers.
        byte[] Framed(MessageType type, object message)
        {
            byte[] body = [(byte)type, .. MessagePackSerializer.Serialize(message.GetType(), message, Nrf52Options)];
            // When crcXor is 0x01 the low bit of the check byte flips, so every frame built
            // afterwards fails its CRC.
            return [0xC1, .. MessagingInterop.EscapeMessageBytes([.. body, (byte)(crc8.ComputeHash(body).Hash.Single() ^ crcXor)]), 0xF7];
        }
        RpcRequest request = null;
        // Stands in for the adapter. It unwraps and checks each request the interop writes, then
        // answers with a response that carries the request's Id.
        var port = new Nrf52Port(written =>
        {
            // Strips the two marker bytes before unescaping. After that, the body is the type
            // byte, the MessagePack request and the CRC8.
            var body = MessagingInterop.UnescapeMessageBytes(written[1..^1]);
            Assert.Equal(((byte)0xC1, (byte)0xF7, (byte)MessageType.COMMAND_REQUEST), (written[0], written[^1], body[0]));
            Assert.Equal(crc8.ComputeHash(body[..^1]).Hash.Single(), body[^1]);
            request = MessagePackSerializer.Deserialize<RpcRequest>(body[1..^1], Nrf52Options);
            return Framed(MessageType.COMMAND_RESPONSE, new RpcResponse { Id = request.Id, Success = true });
        });
        using var interop = new MessagingInterop(port);
        var scanned = new TaskCompletionSource<BluetoothScanResult>();
        interop.AdvertisementReceived += (_, result) => scanned.TrySetResult(result);

        port.Push(Framed(MessageType.DISCOVERY, new DiscoveryInfo
        {
            BluetoothAddress = [0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0x01], LocalName = "RF#1234", ManufacturerData = [0xFF, 0x02, 0x00, 0x50, 0x01, 0x02]
        }));
        Assert.True(new RadFlashAdvertisementParser().TryParse(await scanned.Task.WaitAsync(TimeSpan.FromSeconds(5)), out var advertisement));
        Assert.Equal(("1234", 0xAABBCCDDEE01ul), (advertisement.SerialNumber, advertisement.BluetoothAddress));

        // The address holds both marker values. The fake port slices off only the outer bytes, so
        // the first assertion in the callback also shows the interop escaped them.
        Assert.True(await interop.Connect([0xC1, 0xF7, 0x7D, 4, 5, 6], CancellationToken.None)); // marker bytes in the address are escaped
        Assert.Equal("Connect", request.Method);
        crcXor = 0x01;
        // The answer to this request fails its CRC8, so Connect gets no accepted reply and ends
        // only when the 500 ms token cancels.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => interop.Connect([1, 2, 3, 4, 5, 6], new CancellationTokenSource(500).Token));
    }

    /// <summary>
    /// Answers each written frame with the frame the test builds; the reader loop reads them through a pipe.
    /// </summary>
    private sealed class Nrf52Port(Func<byte[], byte[]> answer) : ISerialPortController
    {
        /// <summary>
        /// Write pushes each answer into this pipe before it returns, so the response is already
        /// waiting when the reader loop calls ReadUntilAsync.
        /// </summary>
        private readonly Pipe pipe = new();

        public bool IsOpen => true;
        public void Open() { }
        public void Dispose() { }
        public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) => throw new NotSupportedException();
        /// <summary>
        /// The reader loop receives bytes only through this method, and it reads up to the given
        /// end sequence.
        /// </summary>
        public Task<byte[]> ReadUntilAsync(byte[] endSequence, CancellationToken cancellationToken, int maxLength = 4096) =>
            pipe.Reader.AsStream().ReadUntilAsync(endSequence, cancellationToken, maxLength);

        public void Write(byte[] buffer, int offset, int count) => Push(answer(buffer[offset..(offset + count)]));

        /// <summary>
        /// Blocks until the frame is in the pipe, so frames pushed by the test and by Write stay in
        /// call order.
        /// </summary>
        public void Push(byte[] frame) => pipe.Writer.WriteAsync(frame).AsTask().Wait();
    }

    [Fact]
    public async Task An_nRF52_command_response_behind_a_burst_of_scan_results_comes_within_the_command_timeout()
    {
        var crc8 = CRCFactory.Instance.Create(CRCConfig.CRC8);
        byte[] Framed(MessageType type, object message)
        {
            byte[] body = [(byte)type, .. MessagePackSerializer.Serialize(message.GetType(), message, Nrf52Options)];
            return [0xC1, .. MessagingInterop.EscapeMessageBytes([.. body, crc8.ComputeHash(body).Hash.Single()]), 0xF7];
        }
        // Decodes the request without checking it and answers it successfully. The test measures
        // only whether the response gets through.
        var port = new Nrf52Port(written =>
        {
            var request = MessagePackSerializer.Deserialize<RpcRequest>(MessagingInterop.UnescapeMessageBytes(written[1..^1])[1..^1], Nrf52Options);
            return Framed(MessageType.COMMAND_RESPONSE, new RpcResponse { Id = request.Id, Success = true });
        });
        using var interop = new MessagingInterop(port);
        var scanResult = Framed(MessageType.DISCOVERY, new DiscoveryInfo
        {
            BluetoothAddress = [0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0x01], LocalName = "RF#1234", ManufacturerData = [0xFF, 0x02, 0x00, 0x50, 0x01, 0x02]
        });
        // Forty discovery frames sit in the pipe ahead of the response. Connect returns true only
        // if the reader gets past them within the command timeout.
        for (var i = 0; i < 40; i++)
            port.Push(scanResult);

        Assert.True(await interop.Connect([1, 2, 3, 4, 5, 6], CancellationToken.None));
    }

    /// <summary>An adapter the test powers off and on; counts the scans running on it.</summary>
    private sealed class SwitchedAdapter : AbstractAdapter
    {
        public Subject<AdapterStatus> Power { get; } = new();
        public Subject<IScanResult> Results { get; } = new();
        public int Scans { get; private set; }
        public override string DeviceName => "BLE";
        public override AdapterStatus Status { get; protected set; } = AdapterStatus.PoweredOn;
        public override AdapterFeatures Features => AdapterFeatures.None;
        public override bool IsScanning { get; protected set; }
        /// <summary>
        /// Scans goes up on each subscription and down when that subscription is disposed, so it
        /// counts the scans that are live right now.
        /// </summary>
        public override IObservable<IScanResult> Scan(ScanConfig config = null) => Observable.Create<IScanResult>(o => { Scans++; var results = Results.Subscribe(o); return () => { Scans--; results.Dispose(); }; });
        public override void StopScan() { }
        /// <summary>
        /// The test raises power changes by hand through the Power subject.
        /// </summary>
        public override IObservable<AdapterStatus> WhenStatusChanged() => Power;
        public override IObservable<Plugin.BluetoothLE.Server.IGattServer> CreateGattServer() => throw new NotSupportedException();
    }

    [Fact]
    public async Task A_Bluetooth_receiver_whose_adapter_went_off_and_on_stops_scanning_when_stopped()
    {
        NotifyPropertyChanged.IsGuiThreadFunc = () => false;
        var adapter = new SwitchedAdapter();
        var receiver = new BluetoothReceiver(new BluetoothPort(adapter));
        await receiver.StartReceiving(CancellationToken.None);
        // The power sequence is on, off, on. Exactly one live scan afterwards means the scan
        // started before power went off is no longer counted.
        adapter.Power.OnNext(AdapterStatus.PoweredOn);
        adapter.Power.OnNext(AdapterStatus.PoweredOff);
        adapter.Power.OnNext(AdapterStatus.PoweredOn);
        Assert.Equal(1, adapter.Scans);

        await receiver.StopReceiving(CancellationToken.None);
        Assert.Equal(0, adapter.Scans);
    }

    [Fact]
    public async Task A_Bluetooth_receiver_stopped_while_its_adapter_is_off_starts_no_scan_when_it_comes_on()
    {
        NotifyPropertyChanged.IsGuiThreadFunc = () => false;
        var adapter = new SwitchedAdapter();
        var receiver = new BluetoothReceiver(new BluetoothPort(adapter));
        await receiver.StartReceiving(CancellationToken.None);
        // With power off, the receiver should hold no scan when it is stopped.
        adapter.Power.OnNext(AdapterStatus.PoweredOff);

        await receiver.StopReceiving(CancellationToken.None);
        // This power-on comes after the stop, so any scan it started would show up as a nonzero
        // count.
        adapter.Power.OnNext(AdapterStatus.PoweredOn);
        Assert.Equal(0, adapter.Scans);
    }

    /// <summary>
    /// The receiver reads only ManufacturerData. The other members return empty or default values.
    /// </summary>
    private sealed record Advertisement(byte[] ManufacturerData) : IAdvertisementData
    {
        public string LocalName => null;
        public bool IsConnectable => false;
        public IReadOnlyList<byte[]> ServiceData => [];
        public Guid[] ServiceUuids => [];
        public int TxPower => 0;
    }

    [Fact]
    public async Task A_Bluetooth_receiver_passes_a_payload_that_comes_again_after_another_and_drops_a_repeat()
    {
        NotifyPropertyChanged.IsGuiThreadFunc = () => false;
        var adapter = new SwitchedAdapter();
        var receiver = new BluetoothReceiver(new BluetoothPort(adapter));
        var received = new System.Collections.Concurrent.ConcurrentQueue<byte>();
        // Records only the last byte of each delivery, which is the payload byte that varies.
        receiver.BytesReceived += (_, e) => received.Enqueue(e.Bytes[^1]);
        await receiver.StartReceiving(CancellationToken.None);
        adapter.Power.OnNext(AdapterStatus.PoweredOn);

        // RadEye payloads (manufacturer data 01 02 ...) from one device: A, B, B again, A again, then C.
        foreach (var payload in new byte[] { 0xA, 0xB, 0xB, 0xA, 0xC })
            adapter.Results.OnNext(new ScanResult(null, -60, new Advertisement([0x01, 0x02, 0x00, 0x00, payload])));
        // Delivery can lag the OnNext calls, so the test waits for the last payload, C, before it
        // reads the queue.
        await Backend.Tests.Client.ClientOnBackEnd.Until(() => received.Contains((byte)0xC), seconds: 5);

        // From A, B, B, A, C only the second B is dropped. A repeat is dropped only when it comes
        // straight after itself.
        Assert.Equal(new byte[] { 0xA, 0xB, 0xA, 0xC }, received);
        await receiver.StopReceiving(CancellationToken.None);
    }
}
