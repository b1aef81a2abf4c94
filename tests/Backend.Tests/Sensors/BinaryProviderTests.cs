using System.Data.HashFunction.CRC;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using QualaNor.Providers;
using QualaNor.Providers.Ams4;
using QualaNor.Providers.Bson;
using QualaNor.Providers.PackEye;
using QualaNor.Providers.Rpc1000;
using QualaNor.Providers.SensorPortal;
using QualaNor.SensorTypes.Adr1500;
using QualaNor.SensorTypes.Ams4;
using QualaNor.SensorTypes.HeartRateMonitor;
using QualaNor.SensorTypes.PackEye;
using QualaNor.SensorTypes.Rpc1000;
using Xunit;
using static Backend.Tests.Sensors.LineProviderTests;

namespace Backend.Tests.Sensors;

/// <summary>
/// Providers that read binary streams: BSON documents, serial frames behind a sync pattern and portal request bodies.
/// </summary>
public class BinaryProviderTests
{
    /// <summary>
    /// BinaryWriter writes little-endian. The writer is disposed before ToArray, so every write is
    /// flushed. A closed MemoryStream still returns its bytes.
    /// </summary>
    private static byte[] Bytes(Action<BinaryWriter> write)
    {
        using var stream = new MemoryStream();
        using (var writer = new BinaryWriter(stream))
            write(writer);
        return stream.ToArray();
    }

    [Fact]
    public async Task Bson_provider_reads_an_array_of_measurements_of_the_sensor_type()
    {
        var sensorType = new HeartRateMonitorSensorType().SensorTypes.Single();
        // The measurements are written as one BSON array at the top level.
        var bson = Bytes(writer => new JsonSerializer().Serialize(new BsonDataWriter(writer),
            new[] { new HeartRateMonitorMeasurement { HeartRate = 72, RespirationRate = 14 }, new HeartRateMonitorMeasurement { HeartRate = 75 } }));

        // Both measurements arrive in a single event.
        var measurements = Assert.Single(await Feed(new BsonProvider(), bson, sensorType)).Measurements.Cast<HeartRateMonitorMeasurement>().ToArray();
        Assert.Equal(new[] { 72.0, 75.0 }, measurements.Select(m => m.HeartRate));
        // Only the first measurement sets a respiration rate.
        Assert.Equal(14.0, measurements[0].RespirationRate);
    }

    /// <summary>An AMS-4 current-data frame: address, length 0x37, type 1, eleven floats, elapsed seconds, four status bytes, CRC-16/ARC.</summary>
    private static byte[] Ams4Frame(byte address)
    {
        var message = Bytes(writer =>
        {
            // The length counts the whole message before the CRC: 3 header bytes + 11·4 float
            // bytes + 4 elapsed + 4 status = 55 = 0x37.
            writer.Write(new byte[] { address, 0x37, 0x01 });
            foreach (var value in new[] { 1.5f, 0.25f, 1000f, 2f, 3.5f, 40f, 0.1f, 0.2f, 0.3f, 4f, 5f })
                writer.Write(value);
            writer.Write(3600u);
            writer.Write(new byte[] { 0x01, 0x01, 0x02, 0x20 });
        });
        // The CRC-16/ARC settings: polynomial 0x8005, reflected in and out. The hash is appended
        // after the message.
        var arc = new CRCConfig { HashSizeInBits = 16, Polynomial = 0x8005, ReflectIn = true, ReflectOut = true };
        return [.. message, .. CRCFactory.Instance.Create(arc).ComputeHash(message).Hash];
    }

    [Theory]
    [InlineData(typeof(Ams4Provider), typeof(Ams4Measurement))]
    [InlineData(typeof(Rpc1000Provider), typeof(Rpc1000Measurement))]
    public async Task Ams4_family_decodes_each_current_data_frame_and_skips_one_with_a_bad_crc(Type providerType, Type measurementType)
    {
        var frame = Ams4Frame(7);
        var corrupted = frame.ToArray();
        // Byte 10 is the last byte of the second float, which takes bytes 7 to 10. Flipping it
        // breaks the CRC, so two of the three frames are decoded.
        corrupted[10] ^= 0xFF;

        // The same frames go through both providers, which share the AMS-4 decoding.
        var received = await Feed((Provider)Activator.CreateInstance(providerType), [.. frame, .. corrupted, .. frame]);

        Assert.Equal(2, received.Count);
        Assert.Equal("7", received[0].SerialNo);
        Assert.Equal(measurementType, received[0].SensorType.MeasurementType);
        var measurement = (Ams4Measurement)received[0].Measurements.Single();
        Assert.IsType(measurementType, measurement);
        Assert.Equal(1.5, measurement.SlowAlarmConcentration);
        Assert.Equal(5.0, measurement.StackReleaseRate);
        Assert.Equal(3600u, measurement.TotalElapsedTime);
        Assert.True(measurement.DetectorFailAlarm);
        Assert.False(measurement.MeasuringFastAlarm);
        Assert.True(measurement.MeasuringSlowAlarm);
        Assert.True(measurement.FilterDoorOpenAlarm);
        Assert.True(measurement.AudibleAlarmActiveAlarm);
    }

    /// <summary>A PackEye frame: preamble, address, length 172, the measurement block (zero padded) and the XOR of all but the preamble.</summary>
    private static byte[] PackEyeFrame(ushort serialNo)
    {
        // After the address and length bytes come 21 written bytes plus 151 zero bytes, making the
        // 172 that the length gives.
        var payload = Bytes(writer =>
        {
            writer.Write((ushort)1);
            writer.Write((byte)172);
            writer.Write((byte)0);
            writer.Write(serialNo);
            writer.Write((byte)0);
            writer.Write((sbyte)-5);
            writer.Write((ushort)0);
            writer.Write((ushort)0x4001);
            writer.Write(2500u);
            writer.Write(300u);
            writer.Write(1500u);
            writer.Write(new byte[172 - 21]);
        });
        // The preamble is left out of the XOR checksum, and the checksum is the last byte.
        return [0x3A, 0x2D, 0x29, 0x42, .. payload, payload.Aggregate((byte)0, (x, b) => (byte)(x ^ b))];
    }

    [Fact]
    public async Task PackEye_provider_decodes_a_frame_after_the_preamble_and_skips_one_with_a_bad_checksum()
    {
        var corrupted = PackEyeFrame(4321);
        corrupted[^1] ^= 0xFF;

        // The bad frame comes first. The provider must drop it and still find the good frame at
        // the next preamble.
        var args = Assert.Single(await Feed(new PackEyeProvider(), [.. corrupted, .. PackEyeFrame(4321)]));

        Assert.Equal("4321", args.SerialNo);
        var measurement = Assert.IsType<PackEyeMeasurement>(args.Measurements.Single());
        // The raw values 2500 and 1500 are expected as 2.5 and 1.5, and 300 stays 300.
        Assert.Equal(2.5, measurement.GammaDoseRate);
        Assert.Equal(300.0, measurement.GammaCountRate);
        Assert.Equal(1.5, measurement.NeutronCountRate);
        Assert.Equal(-5.0, measurement.Temperature);
        Assert.True(measurement.GammaAlarm);
        Assert.True(measurement.ArtificialLowNbrCsAlarm);
        Assert.False(measurement.NeutronAlarm);
        Assert.False(measurement.NaturalAlarm);
    }

    private static SensorPortalProvider PortalProvider(string sensorHeader)
    {
        var context = new DefaultHttpContext();
        // Header N supplies the serial number. Header S selects how the body is read.
        context.Request.Headers["N"] = "ADR-1";
        context.Request.Headers["S"] = sensorHeader;
        return new SensorPortalProvider(new ServiceCollection().AddSingleton<IHttpContextAccessor>(new HttpContextAccessor { HttpContext = context }).BuildServiceProvider());
    }

    [Fact]
    public async Task SensorPortal_provider_reads_an_adr1500_body_with_its_gps_fix_and_refuses_an_unknown_sensor_header()
    {
        var body = Bytes(writer =>
        {
            // The time 123519 and the date 230394 give 12:35:19 on 23 March 1994, as asserted
            // below.
            writer.Write(123519u);
            writer.Write(230394u);
            writer.Write((ushort)4807);
            writer.Write(1038u);
            writer.Write(1131u | 1u << 31);
            writer.Write(1000u);
            writer.Write(new byte[6]);
            writer.Write(new byte[] { 3, 0, 0, 0, 0, 2 });
            writer.Write((byte)0);
            writer.Write(12.5f);
            writer.Write((sbyte)21);
            writer.Write((byte)40);
            writer.Write((short)1013);
            writer.Write(2f);
            writer.Write(5.5f);
            writer.Write(3.75f);
            writer.Write((byte)0);
            writer.Write(0f);
            writer.Write(2f);
            writer.Write(1.25f);
            writer.Write(new byte[2]);
        });

        var args = Assert.Single(await Feed(PortalProvider("7150,1"), body));

        Assert.Equal("ADR-1", args.SerialNo);
        var measurement = Assert.IsType<Adr1500Measurement>(args.Measurements.Single());
        Assert.Equal(12.5, measurement.Concentration);
        Assert.Equal(21.0, measurement.Temperature);
        Assert.Equal(40.0, measurement.RelativeHumidity);
        Assert.Equal(1013.0, measurement.Pressure);
        Assert.Equal(3.75, measurement.BatteryVoltage);
        Assert.Equal(1.25, measurement.CalibrationFactor);
        Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 19, DateTimeKind.Utc), measurement.Timestamp);
        Assert.Equal(48.1173, measurement.Location.Latitude, 4);
        Assert.Equal(-11.516667, measurement.Location.Longitude, 5);

        // An unknown S header makes the provider refuse the body with NotSupportedException.
        await Assert.ThrowsAsync<NotSupportedException>(() => Feed(PortalProvider("9999"), body));
    }

    [Fact]
    public async Task Cnet_gps_provider_skips_a_line_whose_crc_is_not_hex_and_reads_the_next_fix()
    {
        var body = Bytes(writer =>
        {
            // The time 93015 and the date 150623 give 09:30:15 on 15 June 2023, as asserted below.
            writer.Write(93015u);
            writer.Write(150623u);
            writer.Write((ushort)5130);
            writer.Write(15000u);
            writer.Write(130u);
            writer.Write(12500u);
            writer.Write(new byte[6]);
            writer.Write(new byte[] { 0, 0, 0, 0, 0, 2 });
            // The body ends with '*', which comes before the checksum's hex digits.
            writer.Write((byte)'*');
        });
        // The checksum is the XOR of "C," and the body without its trailing '*'.
        var crc = "C,"u8.ToArray().Concat(body[..^1]).Aggregate((byte)0, (x, b) => (byte)(x ^ b));
        byte[] line = [.. "$C,"u8, .. body, .. System.Text.Encoding.ASCII.GetBytes($"{crc:X2}\r\n")];

        // The first line's checksum "ZZ" is not hex, so that line is skipped and only the second
        // fix is read.
        var args = Assert.Single(await Feed(new QualaNor.Providers.Cnet.Internal.CnetGpsProvider(), [.. "$C,"u8, .. body, .. "ZZ\r\n"u8, .. line]));

        var location = args.Measurements.Single().Location;
        Assert.Equal(51.508333, location.Latitude, 5);
        Assert.Equal(new DateTime(2023, 6, 15, 9, 30, 15, DateTimeKind.Utc), location.Timestamp);
    }
}
