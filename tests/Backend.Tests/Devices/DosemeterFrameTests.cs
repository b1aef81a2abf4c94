/*
 * Tests the byte frames of two dosemeter protocols: the DMC2000 ASCII line format (reply checksum,
 * id parsing, four-character numbers) and RadFlash Bluetooth frames (CRC8 prefix, clock write,
 * dose-profile ordering). Two stub IBluetoothSession classes stand in for the radio link.
 * RecordingSession keeps each value written to it. HistorySession feeds fixed history records into
 * the subscription callback. A RadFlashDevice is built over a stub and driven through its public
 * calls, and the test then checks what passed through the stub.
 */
using System.Data.HashFunction.CRC;
using System.Text;
using Sylenix.ElectronicDosemeter;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Serialization;
using Sylenix.ElectronicDosemeter.RadFlash;
using Sylenix.IO.Bluetooth.Interfaces;
using Xunit;

namespace Backend.Tests.Devices;

public class DosemeterFrameTests
{
    [Fact]
    public void A_DMC2000_poll_reply_gives_the_dosemeter_id_and_a_wrong_checksum_is_refused()
    {
        // Wraps the content and its checksum between a line feed and a carriage return, the frame
        // shape both ParseResponse and ValidateCheckSum take.
        static byte[] Reply(string content, string checksum) => Encoding.ASCII.GetBytes("\n" + content + checksum + "\r");
        // The checksum is the low byte of the sum of the content's ASCII codes, as two uppercase
        // hex digits: the codes of "010F00123456" add up to 620, and 620 - 512 = 108 = 0x6C,
        // giving "6C".
        var checksum = ((byte)"010F00123456".Sum(c => c)).ToString("X2");

        Assert.Equal("123456", Dmc2000MessageFormatter.ParseResponse(Reply("010F00123456", checksum)).Dmid);
        // The content's last digit is raised by one, so its sum is 621 (0x6D) and no longer
        // matches the stored "6C".
        Assert.False(Dmc2000MessageFormatter.ValidateCheckSum(Reply("010F00123457", checksum)));
    }

    [Fact]
    public async Task A_RadFlash_clock_setting_is_written_with_its_CRC8_first()
    {
        var session = new RecordingSession();

        await new RadFlashDevice(session).Configure(ConfigureOptions.SetClock, null, null, CancellationToken.None);

        var frame = Assert.Single(session.Written);
        // CRC8 with the Maxim parameters over every byte after the first must equal the first
        // byte.
        var crc = CRCFactory.Instance.Create(CRCConfig.CRC8_MAXIM).ComputeHash(frame.Skip(1).ToArray()).Hash.Single();
        Assert.Equal(crc, frame[0]);
        Assert.Equal((0x50, 0x08), (frame[1], frame[3])); // device id, then the DateAndTime action
        // Bytes 4 to 7, read by BitConverter as a uint, must be Unix seconds between 0 and 5
        // behind now.
        Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - BitConverter.ToUInt32(frame, 4), 0, 5);
    }

    /// <summary>
    /// Records every written value in Written and reports success. Reads return null, and both
    /// subscribe calls report false.
    /// </summary>
    private sealed class RecordingSession : IBluetoothSession
    {
        public List<byte[]> Written { get; } = [];
        public Guid ReaderId { get; } = Guid.NewGuid();
        public string SerialNumber => "123456";
        public ulong BluetoothAddress => 0x0102030405;
        public Task<byte[]> ReadCharacteristicData(Guid serviceId, Guid characteristicId, CancellationToken cancellationToken) => Task.FromResult<byte[]>(null);
        public Task<bool> WriteCharacteristicData(Guid serviceId, Guid characteristicId, byte[] value, CancellationToken cancellationToken) { Written.Add(value); return Task.FromResult(true); }
        public Task<bool> SubscribeToCharacteristic(Guid serviceId, Guid characteristicId, Func<byte[], bool> onDataReceived, CancellationToken cancellationToken) => Task.FromResult(false);
        public Task<bool> SubscribeAndWriteToCharacteristic(Guid serviceId, Guid characteristicId, byte[] message, Func<byte[], bool> onDataReceived, CancellationToken cancellationToken) => Task.FromResult(false);
        public Task<bool> PairAsync(string pin, CancellationToken cancellationToken) => Task.FromResult(true);
        public Task<bool> Connect(CancellationToken cancellationToken) => Task.FromResult(true);
        public void Dispose() { }
    }

    [Fact]
    public void A_DMC2000_value_above_the_largest_four_digit_value_is_clamped_to_999000()
    {
        // WriteUInt32 is an extension on the writer and produces the four-character form.
        var writer = new StringWriter();

        // One million is beyond what four characters hold, so the writer must output the same text
        // as for the largest value.
        writer.WriteUInt32(1_000_000);

        Assert.Equal("9993", writer.ToString());
    }

    [Fact]
    public async Task A_RadFlash_dose_profile_hands_over_every_measurement_before_it_reports_100_percent()
    {
        // The event is five minutes old, inside the one-hour window requested below.
        var eventTime = (uint)DateTimeOffset.UtcNow.AddMinutes(-5).ToUnixTimeSeconds();
        // A 20-byte history record: a 4-byte header (0x50 in its second byte), then the uint event
        // time, two floats and a uint 60. The second record below has 0xFF in the third header
        // byte and 16 zero bytes.
        byte[] record = [0, 0x50, 0x46, 0, .. BitConverter.GetBytes(eventTime), .. BitConverter.GetBytes(0f), .. BitConverter.GetBytes(0f), .. BitConverter.GetBytes(60u)];
        // IsConnected is set directly, so Connect is never called on the stub.
        var device = new RadFlashDevice(new HistorySession([record, [0, 0x50, 0xFF, 0, .. new byte[16]]])) { IsConnected = true };
        var seen = new List<string>();

        // The measurement callback waits 200 ms before it records. If the device reported 100
        // percent without awaiting it, "100" would land before "measurement".
        await device.ReadDoseProfile(DateTime.UtcNow.AddHours(-1), DateTime.UtcNow, DateTime.UtcNow, TimeSpan.Zero,
            async _ => { await Task.Delay(200); seen.Add("measurement"); },
            percent => { seen.Add(percent.ToString()); return Task.CompletedTask; }, CancellationToken.None);

        Assert.Equal(["0", "measurement", "100"], seen);
    }

    /// <summary>
    /// Answers the history request with the given history records, one after another.
    /// </summary>
    private sealed class HistorySession(byte[][] records) : IBluetoothSession
    {
        public Guid ReaderId { get; } = Guid.NewGuid();
        public string SerialNumber => "123456";
        public ulong BluetoothAddress => 0x0102030405;
        public Task<byte[]> ReadCharacteristicData(Guid serviceId, Guid characteristicId, CancellationToken cancellationToken) => Task.FromResult<byte[]>(null);
        public Task<bool> WriteCharacteristicData(Guid serviceId, Guid characteristicId, byte[] value, CancellationToken cancellationToken) => Task.FromResult(true);
        public Task<bool> SubscribeToCharacteristic(Guid serviceId, Guid characteristicId, Func<byte[], bool> onDataReceived, CancellationToken cancellationToken) => Task.FromResult(false);
        /// <summary>
        /// Any passes the records to the callback in order and stops at the first one it returns
        /// true for. Only one measurement is expected, so the 0xFF record must not count as one.
        /// </summary>
        public Task<bool> SubscribeAndWriteToCharacteristic(Guid serviceId, Guid characteristicId, byte[] message, Func<byte[], bool> onDataReceived, CancellationToken cancellationToken) =>
            Task.FromResult(records.Any(onDataReceived));
        public Task<bool> PairAsync(string pin, CancellationToken cancellationToken) => Task.FromResult(true);
        public Task<bool> Connect(CancellationToken cancellationToken) => Task.FromResult(true);
        public void Dispose() { }
    }
}
