/*
 * Tests sensor providers that turn raw bytes into measurements. The two announce providers are fed
 * whole advertisement payloads through Enqueue and read back through ReadAsync; a bad checksum
 * yields null, and state from earlier frames carries into later ones. A Modbus provider is run
 * against an in-memory RTU slave stream that answers each register read from a table, with a
 * helper that cancels polling once the first measurement comes in. One more test checks the
 * neutron measurement's demo data.
 */
using System.Data.HashFunction.CRC;
using QualaNor.Providers;
using QualaNor.Providers.Custom;
using QualaNor.Providers.Custom.Modbus;
using QualaNor.Providers.RadEye;
using QualaNor.Providers.RadFlash;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd.Extensions;
using QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.SensorTypes.HeartRateMonitor;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.RadFlash;
using Xunit;
using RadEyeFrameType = QualaNor.Providers.RadEye.Framing.FrameType;

namespace Backend.Tests.Sensors;

/// <summary>
/// Providers that read binary frames: a Bluetooth announce payload and a polled Modbus device.
/// </summary>
public class FrameProviderTests
{
    /// <summary>A RadFlash advertisement: RSSI, address, CRC-8/MAXIM of bytes 8-26, device, type 0 and the measurement frame.</summary>
    private static byte[] RadFlashPayload(uint serialNumber)
    {
        using var stream = new MemoryStream();
        using var writer = new BinaryWriter(stream);
        // BinaryWriter writes little-endian, so every multi-byte field lands low byte first.
        writer.Write((byte)60);
        writer.Write(new byte[] { 1, 2, 3, 4, 5, 6 });
        // Index 7 is written as 0 here and replaced by the CRC once all bytes are in place.
        writer.Write((byte)0);
        writer.Write((byte)0x50);
        writer.Write((byte)0);
        // Only the low-battery alarm value goes into the alarm byte, so BatteryLowAlarm reads true
        // and OverrangeAlarm reads false.
        writer.Write((byte)RadFlashAlarms.LowBatteryAlarmAlarm);
        writer.Write(0.0012f);
        writer.Write(3600u);
        writer.Write(0.000002f);
        writer.Write((byte)5);
        writer.Write((byte)80);
        writer.Write((ushort)0);
        writer.Write((ushort)1);
        writer.Write(serialNumber);
        var payload = stream.ToArray();
        // The CRC covers the 19 bytes from index 8 to 26, that is, up to and including the first
        // ushort. The second ushort and the serial number, written last, lie outside it.
        payload[7] = CRCFactory.Instance.Create(CRCConfig.CRC8_MAXIM).ComputeHash(payload.Skip(8).Take(19).ToArray()).Hash[0];
        return payload;
    }

    [Fact]
    public async Task Announce_provider_decodes_a_queued_payload_and_drops_one_with_a_bad_crc()
    {
        using var provider = new RadFlashAnnounceProvider();
        var raw = new List<byte[]>();
        // The event hands over the received byte array, which the test checks is the very payload
        // it queued.
        provider.BytesReceived += (_, e) => raw.Add(e.Bytes);
        var payload = RadFlashPayload(123456);

        provider.Enqueue(payload);
        var args = await provider.ReadAsync(CancellationToken.None);

        Assert.Equal("123456", args.SerialNo);
        var measurement = Assert.IsType<RadFlashMeasurement>(args.Measurements.Single());
        Assert.Equal(80, measurement.BatteryLevel);
        Assert.Equal(3600, measurement.DoseTimeSeconds);
        Assert.True(measurement.BatteryLowAlarm);
        Assert.False(measurement.OverrangeAlarm);
        Assert.Same(payload, Assert.Single(raw));

        // Flipping every bit of the stored CRC makes it disagree with the covered bytes, so the
        // next read returns null instead of arguments.
        payload[7] ^= 0xFF;
        provider.Enqueue(payload);
        Assert.Null(await provider.ReadAsync(CancellationToken.None));
    }

    [Fact]
    public async Task RadEye_announce_reads_SPRD_GN_count_rates_sent_in_tenths_of_cpm()
    {
        using var provider = new RadEyeAnnounceProvider();
        // Each frame gets the next sequence byte, placed after the six address bytes and before
        // the frame type.
        byte sequence = 0;
        async Task<MeasurementReceivedEventArgs> Announce(RadEyeFrameType type, byte[] frame)
        {
            provider.Enqueue([60, 1, 2, 3, 4, 5, 6, sequence++, (byte)type, .. frame]);
            return await provider.ReadAsync(CancellationToken.None);
        }

        // The earlier frames set up the device's type, serial number and units. Only the result of
        // the last frame is checked.
        await Announce(RadEyeFrameType.Type, [.. "SPRD-GN\0"u8, 20, 0, 37, 0]);
        await Announce(RadEyeFrameType.SerialNumber, [.. "12345"u8, .. new byte[15]]);
        // Unit code 2 (tenths of cpm) for both count rates: 600 is 60 cpm, 1 cps.
        await Announce(RadEyeFrameType.ValueUnits, [2, 0, 0, 0x02, .. BitConverter.GetBytes(600u), .. new byte[12]]);
        // The status frame's count rate, 1200 at offset 14, is 120 cpm or 2 cps in tenths of cpm.
        // With the 600 above, that gives CountRate 2.0 and CountRate2 1.0.
        var args = await Announce(RadEyeFrameType.AutoStatus, [.. new byte[14], .. BitConverter.GetBytes(1200u), 100, 0]);

        var measurement = Assert.IsType<RadEyeMeasurement>(args.Measurements.Single());
        Assert.Equal((1.0, 2.0), (measurement.CountRate2, measurement.CountRate));
    }

    [Fact]
    public void Neutron_EPD_demo_data_puts_the_summed_rates_in_the_combined_rate_and_keeps_the_combined_dose()
    {
        var measurement = new NeutronEpdMeasurement { HpGPlusNDose = 15 };

        // Demo data fills the gamma and neutron rates. The asserts check that the combined rate
        // equals their sum while the combined dose set beforehand stays at 15.
        measurement.InjectDemoData();

        Assert.Equal(measurement.HpGDoseRate + measurement.HpNDoseRate, measurement.HpGPlusNDoseRate);
        Assert.Equal(15, measurement.HpGPlusNDose);
    }

    /// <summary>
    /// A plain property holder for the provider configuration. The Modbus helper fills only name,
    /// sensor type, poll interval and JSON.
    /// </summary>
    private class Definition : ICustomProviderDefinition
    {
        public CustomProviderType CustomProviderType { get; set; }
        public string Json { get; set; }
        public string Name { get; set; }
        public bool IsEnabled { get; set; }
        public TimeSpan PollInterval { get; set; }
        public Guid SensorTypeId { get; set; }
        public SensorType SensorType { get; set; }
    }

    /// <summary>A Modbus RTU slave answering read-holding-registers requests from its register table.</summary>
    private class RtuSlave(byte address, ushort[] registers) : Stream
    {
        private readonly Queue<byte> response = new();
        public List<byte[]> Requests { get; } = new();

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Bytes 2-3 of the request are the start register and bytes 4-5 the count, both
            // big-endian. For {3, 3, 0, 4, 0, 1} that is one register starting at index 4.
            var request = buffer.Skip(offset).Take(count).ToArray();
            Requests.Add(request);
            int start = request[2] << 8 | request[3], quantity = request[4] << 8 | request[5];
            // The reply echoes the request's function code, gives the byte count as two per
            // register and puts each value high byte first. The CRC-16/MODBUS of everything before
            // it is appended last.
            var frame = new List<byte> { address, request[1], (byte)(2 * quantity) };
            foreach (var value in registers.Skip(start).Take(quantity))
                frame.AddRange(new[] { (byte)(value >> 8), (byte)value });
            frame.AddRange(CRCFactory.Instance.Create(CRCConfig.MODBUS).ComputeHash(frame.ToArray()).Hash);
            frame.ForEach(response.Enqueue);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int n = 0;
            // Hands out whatever reply bytes are queued, up to count, and returns 0 once the queue
            // is empty.
            while (n < count && response.Count > 0)
                buffer[offset + n++] = response.Dequeue();
            return n;
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => 0; set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }

    [Fact]
    public async Task Modbus_provider_polls_the_mapped_registers_and_scales_them_into_the_measurement()
    {
        // Register 4 holds 144, and the mapping's scale of 0.5 turns it into a heart rate of 72.
        var slave = new RtuSlave(3, new ushort[] { 0, 0, 0, 0, 144 });

        var received = await FirstModbusMeasurement(
            """{"RegisterAddress":4,"RegisterType":"HoldingRegister","DataType":"UInt16","Scale":0.5,"MeasurementPropertyName":"HeartRate"}""", slave);

        Assert.Equal(72.0, Assert.IsType<HeartRateMonitorMeasurement>(received.Measurements.Single()).HeartRate);
        // The single request is checked up to its CRC: slave 3, function 3, start 0x0004, count
        // 0x0001.
        Assert.Equal(new byte[] { 3, 3, 0, 4, 0, 1 }, Assert.Single(slave.Requests).Take(6));
    }

    [Fact]
    public async Task Modbus_provider_keeps_every_digit_of_a_32_bit_register_pair()
    {
        var received = await FirstModbusMeasurement(
            """{"RegisterAddress":0,"RegisterType":"HoldingRegister","DataType":"UInt32","MeasurementPropertyName":"HeartRate"}""", new RtuSlave(3, new ushort[] { 0x0100, 0x0001 }));

        // The two registers are read high word first, 0x0100 then 0x0001, giving 0x01000001 =
        // 16,777,217. That is 2^24 + 1, which would round to 16,777,216 in a single-precision
        // float.
        Assert.Equal(16777217.0, Assert.IsType<HeartRateMonitorMeasurement>(received.Measurements.Single()).HeartRate);
    }

    // Polls the slave at address 3 with one register mapping until the first measurement arrives.
    private static async Task<MeasurementReceivedEventArgs> FirstModbusMeasurement(string registerMapping, RtuSlave slave)
    {
        var sensorType = new HeartRateMonitorSensorType().SensorTypes.Single();
        // The JSON is a $$ raw string, which takes single braces literally, so only the doubled
        // braces splice the mapping into the RegisterMappings array.
        var provider = new ModbusCustomProvider
        {
            Configuration = new Definition
            {
                Name = "Monitor",
                SensorType = sensorType,
                SensorTypeId = sensorType.ID,
                PollInterval = TimeSpan.FromMilliseconds(10),
                Json = $$"""{"Protocol":"Rtu","SlaveAddress":3,"RegisterMappings":[{{registerMapping}}]}""",
            },
        };
        using var cts = new CancellationTokenSource();
        MeasurementReceivedEventArgs received = null;

        // The callback keeps the first arguments and cancels the token, so Deserialize ends by
        // throwing OperationCanceledException or a subclass, both of which ThrowsAnyAsync accepts.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => provider.Deserialize(slave, args =>
        {
            received = args;
            cts.Cancel();
            return Task.CompletedTask;
        }, cts.Token));
        return received;
    }
}
