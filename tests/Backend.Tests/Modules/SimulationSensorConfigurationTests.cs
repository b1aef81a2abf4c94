/*
 * Checks, through the running back end's HTTP endpoints, that a sensor configuration saved into a
 * simulation set can be edited in place. A licensed host with the simulation module added gets a
 * sensor written straight into its database. A set is created, a configuration is saved with an
 * empty ID and then saved again under the returned ID with a new interval. The set's configuration
 * list must then hold one item with the later interval.
 */
using Backend.Tests.Web;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using Xunit;

namespace Backend.Tests.Modules;

[Collection(nameof(StartTests))]
public class SimulationSensorConfigurationTests
{
    [Fact]
    public async Task A_sensor_configuration_is_saved_into_its_set_and_edited()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.Simulation");
        var sensor = new Sensor { AssetTypeId = new Guid("7D7D09D3-256A-4C15-9318-F86BEA6AE1F0"), SerialNo = "S-200", Name = "S-200", IsEnabled = true };
        // The sensor is saved through a disposed-after-use context, so its ID is in the database
        // before any request refers to it.
        using (var db = host.Db())
        {
            db.Assets.Add(sensor);
            db.SaveChanges();
        }
        // Posts the form and fails the test unless the JSON reply's Successful flag is true, using
        // its Message as the failure text. Returns the Data element.
        async Task<JToken> Post(string url, params (string, string)[] fields)
        {
            var response = JObject.Parse(await (await client.PostAsync(url, BackEndHost.Form(fields))).Content.ReadAsStringAsync());
            Assert.True((bool)response["Successful"], (string)response["Message"]);
            return response["Data"];
        }

        var setId = (string)await Post("/SimulationSet/Save", ("ID", Guid.Empty.ToString()), ("Name", "Leak drill"));
        (string, string)[] Configuration(string id, string interval) =>
        [
            ("ID", id), ("SimulationSetId", setId), ("SensorId", sensor.ID.ToString()),
            ("MeasurementTypeName", "EpdMeasurement"), ("Interval", interval),
        ];
        var id = (string)(await Post("/Simulation/SaveSensorConfiguration", Configuration(Guid.Empty.ToString(), "00:00:05")))["ID"];
        await Post("/Simulation/SaveSensorConfiguration", Configuration(id, "00:00:30"));

        // A single item shows the second save edited the configuration rather than adding another.
        var stored = Assert.Single((await Post("/SimulationSet/GetSensorConfigurations", ("EntityId", setId)))["Items"]);
        Assert.Equal(id, (string)stored["ID"]);
        Assert.Equal("00:00:30", (string)stored["Interval"]);
    }
}
