using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using Xunit;

namespace Backend.Tests.Web;

/// <summary>The import API (api/{set}/ImportFromJson) as an administrator calls it.</summary>
[Collection(nameof(StartTests))]
public class ImportApiTests
{
    /// <summary>
    /// Wraps the model JSON fragments in a request that names millisieverts. A failed import fails
    /// the test with the server's message. Returns the Data object.
    /// </summary>
    private static async Task<JObject> ImportDoseLimits(HttpClient client, string models)
    {
        var body = $"{{\"Options\":{{\"DoseUnit\":\"Millisievert\"}},\"Models\":[{models}]}}";
        var response = await client.PostAsync("/api/DoseLimit/ImportFromJson", new StringContent(body, Encoding.UTF8, "application/json"));
        var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
        Assert.True((bool)answer["Successful"], (string)answer["Message"]);
        return (JObject)answer["Data"];
    }

    private static DoseLimit[] DoseLimitsOf(LicensedBackEndHost host)
    {
        using var db = host.Db();
        // Ordered by name, so index 0 is "Visitor" and index 1 is "Worker".
        return db.DoseLimits.OrderBy(m => m.Name).ToArray();
    }

    [Fact]
    public async Task Two_dose_limits_are_imported_in_the_unit_the_request_names()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();

        var result = await ImportDoseLimits(client,
            "{\"Name\":\"Worker\",\"Hp10DoseLimit\":20,\"Period\":\"Year\"},{\"Name\":\"Visitor\",\"Hp07DoseLimit\":0.5,\"Period\":\"Month\"}");

        Assert.Equal((2, 0), ((int)result["AddedCount"], (int)result["FailedCount"]));
        var limits = DoseLimitsOf(host);
        Assert.Equal(["Visitor", "Worker"], limits.Select(m => m.Name));
        // Stored values are 1000 times the millisievert figures sent: 0.5 → 500 and 20 → 20000.
        Assert.Equal(500, limits[0].Hp07DoseLimit);
        Assert.Equal(20000, limits[1].Hp10DoseLimit);
    }

    [Fact]
    public async Task A_bad_row_fails_alone_and_the_rows_after_it_are_saved()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();

        var result = await ImportDoseLimits(client,
            "{\"Name\":\"\",\"Hp10DoseLimit\":20,\"Period\":\"Year\"},{\"Name\":\"Worker\",\"Hp10DoseLimit\":20,\"Period\":\"Year\"},{\"Name\":\"Visitor\",\"Hp07DoseLimit\":0.5,\"Period\":\"Month\"}");

        // Only the row with the empty name fails. The two rows after it are still added.
        Assert.Equal((2, 1), ((int)result["AddedCount"], (int)result["FailedCount"]));
        var failure = result["Failures"].Single();
        // Index is the row's zero-based position in Models.
        Assert.Equal(0, (int)failure["Index"]);
        Assert.Equal(LocalizedText.DoseLimit_Exception_NameRequired, (string)failure["Reason"]);
        Assert.Equal(["Visitor", "Worker"], DoseLimitsOf(host).Select(m => m.Name));
    }

    [Fact]
    public async Task Of_two_revisions_of_an_activity_only_the_one_whose_name_sorts_last_stays_enabled()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();

        // "B" is imported before "A", so the enabled revision follows name order, not import
        // order.
        foreach (var revision in new[] { "B", "A" })
        {
            var body = $"{{\"Options\":{{}},\"Models\":[{{\"ActivityCode\":\"J-1\",\"Name\":\"Job\",\"Revision\":\"{revision}\",\"SensorType\":\"EPD\"}}]}}";
            var answer = JObject.Parse(await (await client.PostAsync("/api/BetaGammaActivity/ImportFromJson", new StringContent(body, Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync());
            Assert.True((bool)answer["Successful"], (string)answer["Message"]);
            // Each import either adds or updates exactly one activity.
            Assert.Equal(1, (int)answer["Data"]["AddedCount"] + (int)answer["Data"]["UpdatedCount"]);
        }

        using var db = host.Db();
        // The stored name carries the revision in parentheses: "Job" with revision "B" becomes
        // "Job (B)".
        Assert.Equal(["Job (B)"], db.Activities.Where(m => m.ActivityCode == "J-1" && m.IsEnabled).Select(m => m.Name));
    }
}
