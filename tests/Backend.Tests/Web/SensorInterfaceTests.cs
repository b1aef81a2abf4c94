/*
 * Posts sensor data to a licensed host and reads it back. Post sends a body with an access token
 * in the T header and a content type made from the provider name. History then polls the data
 * history until the queued write shows up. Other tests cover custom sensor types, custom Modbus
 * provider definitions, the Auto provider, an NMEA fix, and AES-256-CBC decryption on a TCP
 * endpoint stream.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Services;
using QualaNor.Mvc.Controllers;
using QualaNor.SensorTypes;
using Xunit;

namespace Backend.Tests.Web;

/// <summary>
/// Sensor posts through /SensorInterface (the seeded endpoint, an access token in the T header), behind the
/// licence check, each read back through Sensors/GetDataHistory.
/// </summary>
[Collection(nameof(StartTests))]
public class SensorInterfaceTests
{
    private static async Task<HttpStatusCode> Post(LicensedBackEndHost host, HttpClient client, string path, string providerName, string body)
    {
        var token = host.AccessToken("sensors");
        var content = new StringContent(body, Encoding.UTF8);
        // The media subtype is the provider name, as in application/json or application/NMEA, and
        // it selects how the body is read.
        content.Headers.ContentType = new MediaTypeHeaderValue("application/" + providerName);
        return (await client.SendAsync(new HttpRequestMessage(HttpMethod.Post, path) { Content = content, Headers = { { "T", token } } })).StatusCode;
    }

    /// <summary>The stored measurements of the sensor, once the storage queue has written them.</summary>
    private static async Task<Newtonsoft.Json.Linq.JArray> History(HttpClient client, string sensorTypeName, string serialNo)
    {
        // Tries up to 101 times, 100 ms apart, and returns whatever came last, possibly empty, so
        // a missing write fails on the caller's Single.
        for (var i = 0; ; i++)
        {
            var history = Newtonsoft.Json.Linq.JArray.Parse(await (await client.PostAsync("/Sensors/GetDataHistory", BackEndHost.Form(("SensorTypeName", sensorTypeName),
                ("SerialNos[0]", serialNo), ("FromDate", DateTime.UtcNow.AddDays(-1).ToString("o"))))).Content.ReadAsStringAsync());
            if (history.Count > 0 || i == 100)
                return history;
            await Task.Delay(100);
        }
    }

    private static async Task<CustomSensorType> SaveCustomSensorType(HttpClient client, LicensedBackEndHost host, string displayName = "Weather station")
    {
        // The new type has one Double property, Temperature, which the posts and the provider
        // mapping below refer to.
        var saved = await client.PostAsync("/CustomSensorTypes/Save", BackEndHost.Form(("ID", Guid.Empty.ToString()), ("DisplayName", displayName),
            ("CustomMeasurementConfiguration.CustomMeasurementProperties[0].Name", "Temperature"),
            ("CustomMeasurementConfiguration.CustomMeasurementProperties[0].DisplayName", "Temperature"),
            ("CustomMeasurementConfiguration.CustomMeasurementProperties[0].TypeName", "Double")));
        Assert.Contains("\"Successful\":true", await saved.Content.ReadAsStringAsync());
        using var db = host.Db();
        // Looked up by display name with Single, so each type saved in one test needs a different
        // display name.
        return db.AssetTypes.OfType<CustomSensorType>().Single(m => m.DisplayName == displayName);
    }

    [Fact]
    public async Task A_custom_sensor_type_saved_through_its_controller_receives_a_post()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        var sensorType = await SaveCustomSensorType(client, host);

        // One JSON reading with a temperature and the current UTC time, inside the last day that
        // History asks for.
        var body = $"[{{\"Temperature\":21.5,\"Timestamp\":\"{DateTime.UtcNow:o}\"}}]";
        // The path uses the type's stored Name, not its display name, followed by the serial
        // number.
        Assert.Equal(HttpStatusCode.OK, await Post(host, client, $"/SensorInterface/{sensorType.Name}/WS-1", "json", body));

        Assert.Equal(21.5, (double)Assert.Single(await History(client, sensorType.Name, "WS-1"))["Temperature"]);
    }

    [Fact]
    public async Task A_custom_provider_definition_without_customer_is_found_by_its_name_and_its_name_is_then_taken()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        var sensorType = await SaveCustomSensorType(client, host);
        async Task<string> Save() => await (await client.PostAsync("/CustomProviderDefinitions/Save", BackEndHost.Form(("ID", Guid.Empty.ToString()),
            ("Name", "ModbusHR"), ("PollInterval", "00:00:05"), ("CustomProviderType", "Modbus"), ("SensorTypeId", sensorType.ID.ToString()), ("IsEnabled", "true"),
            ("Json", "{\"Protocol\":\"Tcp\",\"RegisterMappings\":[{\"RegisterAddress\":0,\"RegisterType\":\"HoldingRegister\",\"MeasurementPropertyName\":\"Temperature\"}]}"))))
            .Content.ReadAsStringAsync();

        Assert.Contains("\"Successful\":true", await Save());

        // Saving registers the provider at once, under the definition's name.
        var provider = host.Services.GetRequiredService<IProviderAccessor>().FindByName("ModbusHR");
        Assert.Equal(sensorType.ID, Assert.IsType<QualaNor.Providers.Custom.Modbus.ModbusCustomProvider>(provider).Configuration.SensorType.ID);
        // A second definition with the same name is refused.
        Assert.Contains("\"Successful\":false", await Save());
    }

    [Fact]
    public async Task A_custom_provider_updated_to_another_sensor_type_takes_that_type()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        var first = await SaveCustomSensorType(client, host);
        var second = await SaveCustomSensorType(client, host, "Rain gauge");
        CustomProviderDefinition Definition(CustomSensorType sensorType) => new()
        {
            Name = "ModbusHR", PollInterval = TimeSpan.FromSeconds(5), CustomProviderType = QualaNor.Providers.Custom.CustomProviderType.Modbus, SensorTypeId = sensorType.ID,
            Json = "{\"Protocol\":\"Tcp\",\"RegisterMappings\":[{\"RegisterAddress\":0,\"RegisterType\":\"HoldingRegister\",\"MeasurementPropertyName\":\"Temperature\"}]}",
        };
        var registrator = host.Services.GetRequiredService<IProviderRegistrator>();

        // Registering twice under one name updates the existing provider, so it ends up with the
        // second sensor type.
        registrator.RegisterOrUpdateCustomProvider(Definition(first));
        registrator.RegisterOrUpdateCustomProvider(Definition(second));

        var provider = Assert.IsType<QualaNor.Providers.Custom.Modbus.ModbusCustomProvider>(host.Services.GetRequiredService<IProviderAccessor>().FindByName("ModbusHR"));
        Assert.Equal(second.ID, provider.Configuration.SensorType.ID);
    }

    [Fact]
    public async Task The_auto_provider_finds_the_provider_that_reads_the_post_and_stores_it()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();

        var line = Sensors.LineProviderTests.Wam500Line("7,1,100,5,20,0,0,3700,70000,0,0,1,,,0,0");
        // No sensor type or serial is in the path, so the Auto provider has to find the reader
        // from the line itself.
        Assert.Equal(HttpStatusCode.OK, await Post(host, client, "/SensorInterface", "Auto", line));

        // The line is stored under WAM500 with serial 7 and an internal dose rate of 5.
        Assert.Equal(5.0, (double)Assert.Single(await History(client, "WAM500", "7"))["InternalDoseRate"]);
    }

    [Fact]
    public async Task An_nmea_post_stores_the_fix_under_the_nmea_sensor_type()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();

        // A standard RMC sentence with its checksum and CRLF ending.
        var rmc = "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A\r\n";
        Assert.Equal(HttpStatusCode.OK, await Post(host, client, "/SensorInterface/NMEA/GPS-1", "NMEA", rmc));

        // The RMC latitude 4807.038 N is 48 degrees and 7.038 minutes, and 48 + 7.038 / 60 =
        // 48.1173, checked to four decimals.
        Assert.Equal(48.1173, (double)Assert.Single(await History(client, "NMEA", "GPS-1"))["Location"]["Latitude"], 4);
    }

    [Fact]
    public void A_tcp_endpoint_with_aes_256_cbc_decrypts_what_it_receives()
    {
        using var aes = System.Security.Cryptography.Aes.Create();
        // The 6 bytes of the key text are padded to 32, the AES-256 key length, so the test data
        // is encrypted as a sender with that key would encrypt it.
        aes.Key = Encoding.UTF8.GetBytes("secret").Concat(new byte[26]).ToArray();
        var received = new MemoryStream(aes.EncryptCbc(Encoding.UTF8.GetBytes("7,1,100,5"), new byte[16]));
        // The endpoint holds only the key text, so the stream factory must derive the same 32-byte
        // key from it.
        var endpoint = new QualaNor.Core.DbModels.Endpoints.TcpEndpoint { EncryptionType = QualaNor.Core.DbModels.Endpoints.EncryptionType.AesCbc256, EncryptionKey = "secret" };

        // The wrapped stream decrypts as it is read and yields the original plain text.
        using var reader = new StreamReader(QualaNor.Core.Endpoints.TcpEndpointStreamFactory.GetStreamForEndpoint(received, endpoint));
        Assert.Equal("7,1,100,5", reader.ReadToEnd());
    }
}
