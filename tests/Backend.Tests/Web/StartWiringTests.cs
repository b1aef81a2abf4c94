/*
 * Runs two requests through the whole pipeline of a licensed host with an administrator client. An
 * action that throws must return 500 along with the error page markup. A sensor post of 200
 * readings must be accepted, and then the history endpoint is polled until all 200 readings
 * appear, because they arrive through queues and not within the request.
 */
using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Mvc.Controllers;
using Xunit;

namespace Backend.Tests.Web;

/// <summary>What the start joins for every request: the error page and synchronous body reads.</summary>
[Collection(nameof(StartTests))]
public class StartWiringTests
{
    [Fact]
    public async Task An_action_that_throws_answers_the_error_page()
    {
        using var host = new LicensedBackEndHost();
        var admin = await host.AdminClient();

        // The file does not exist, so the action's lookup throws.
        var response = await admin.GetAsync("/DbFileEntities/Get/" + Guid.NewGuid());

        // The status is 500, and the body carries the error page's errorlogindex element, not a
        // bare error.
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Contains("id=\"errorlogindex\"", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task A_sensor_post_larger_than_the_read_buffer_is_stored()
    {
        using var host = new LicensedBackEndHost();
        var admin = await host.AdminClient();
        var token = host.AccessToken("sensors");
        var start = DateTime.UtcNow.AddHours(-1);
        // Builds 200 readings one second apart: i = 0 falls one hour ago and i = 199 falls 199
        // seconds after that.
        var body = "[" + string.Join(",", Enumerable.Range(0, 200).Select(i => $"{{\"Hp10DoseRate\":1.5,\"Timestamp\":\"{start.AddSeconds(i):O}\"}}")) + "]";

        var posted = await admin.SendAsync(new HttpRequestMessage(HttpMethod.Post, "/SensorInterface/EPD/S-200")
        {
            Content = new StringContent(body, Encoding.UTF8, "application/json"),
            Headers = { { "T", token } },
        });
        Assert.Equal(HttpStatusCode.OK, posted.StatusCode);

        // The measurements reach the table storage through the telemetry queues.
        var stored = 0;
        // Polls up to 50 times with 200 ms between attempts, about ten seconds in all, and stops
        // as soon as 200 readings are stored.
        for (var attempt = 0; attempt < 50 && stored < 200; attempt++, await Task.Delay(200))
        {
            // FromDate is one minute before the first reading, so all 200 readings fall in range.
            // SerialNos[0] binds as the first list entry.
            var history = await admin.PostAsync("/Sensors/GetDataHistory", BackEndHost.Form(
                ("SensorTypeName", "EPD"), ("SerialNos[0]", "S-200"), ("FromDate", start.AddMinutes(-1).ToString("O"))));
            stored = JArray.Parse(await history.Content.ReadAsStringAsync()).Count;
        }
        Assert.Equal(200, stored);
    }
}
