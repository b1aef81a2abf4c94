/*
 * Tests the vehicle dashboard's network switch client and its air-sample controller. Switch is an
 * HttpListener on the loopback that records each request path and answers with its outlet state.
 * The client test expects one request that turns outlet 1 on, and an InvalidOperationException
 * from a switch that ignores the command. The theory breaks one rule of an otherwise valid request
 * and expects the matching localized message. The last test sends a request to an address where
 * nothing listens and reads the sample status as faulted and completed but not running.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Modules.Survey.VehicleDashboard.Controllers;
using QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching;
using QualaNor.Modules.Survey.VehicleDashboard.Resources;
using Xunit;

namespace Backend.Tests.Modules;

public class SurveyVehicleDashboardModuleTests
{
    /// <summary>
    /// A network switch's HTTP API on the loopback (the switch is addressed by IP alone, so on port 80):
    /// answers /customState.json with the outlet state, which <c>?outlet1=</c> sets unless the switch is stuck.
    /// </summary>
    private sealed class Switch : IDisposable
    {
        private readonly HttpListener listener = new();

        public Switch(bool stuck)
        {
            listener.Prefixes.Add("http://127.0.0.1:80/");
            listener.Start();
            // The accept loop runs on a pool thread while the listener is open. Dispose closes the
            // listener, which makes GetContextAsync throw, and the loop returns.
            _ = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }

                    Requests.Add(context.Request.Url!.PathAndQuery);
                    // When stuck, the outlet1 query is ignored, so the reported state stays "0"
                    // and the client sees its command not followed.
                    if (!stuck && context.Request.QueryString["outlet1"] is { } value)
                        Outlet1 = value;
                    // Every reply carries the current Outlet1 value as a one-field JSON object,
                    // whatever was requested.
                    var body = System.Text.Encoding.UTF8.GetBytes($"{{\"outlet1\":\"{Outlet1}\"}}");
                    await context.Response.OutputStream.WriteAsync(body);
                    context.Response.Close();
                }
            });
        }

        public string Outlet1 { get; private set; } = "0";
        public List<string> Requests { get; } = new();

        public void Dispose() => listener.Close();
    }

    [Fact]
    public async Task The_sampler_is_switched_on_through_the_switch_api_and_a_switch_that_does_not_follow_is_an_error()
    {
        using (var device = new Switch(stuck: false))
        {
            var state = await new NetworkSwitch("127.0.0.1").TurnOn(CancellationToken.None);

            // Both the state returned to the caller and the device's own state must read "1".
            Assert.Equal(("1", "1"), (state.outlet1, device.Outlet1));
            Assert.Equal("/customState.json?outlet1=1", Assert.Single(device.Requests));
        }

        // The second switch binds the same address and port, so it can start only after the first
        // is disposed at the end of its using block.
        using (new Switch(stuck: true))
            await Assert.ThrowsAsync<InvalidOperationException>(() => new NetworkSwitch("127.0.0.1").TurnOn(CancellationToken.None));
    }

    [Theory]
    [InlineData("no sample type")]
    [InlineData("no user")]
    [InlineData("no flow rate")]
    [InlineData("no duration")]
    [InlineData("one sampler for both")]
    [InlineData("no tritium sampler")]
    public async Task An_air_sample_request_that_breaks_a_rule_is_refused_before_the_switch_is_used(string fault)
    {
        // Two distinct sampler IDs, so that only the "one sampler for both" case makes them equal.
        Guid iodine = Guid.NewGuid(), tritium = Guid.NewGuid();
        var request = new AirSampleRequest
        {
            IpAddress = "127.0.0.1", Types = TakeAirSampleType.I131_Particulate | TakeAirSampleType.Tritium, FlowRate = 50, Duration = TimeSpan.FromMinutes(5),
            I131SamplerId = iodine, TritiumSamplerId = tritium, DefaultPoint = new GpsSamplePoint { UserId = Guid.NewGuid() },
        };
        string expected;
        switch (fault)
        {
            // Each case breaks exactly one rule. The default arm is the "no tritium sampler" case:
            // tritium alone, with an empty tritium sampler ID.
            case "no sample type": request.Types = 0; expected = LocalizedText.NetworkSwitchController_TakeAirSample_TypesException; break;
            case "no user": request.DefaultPoint.UserId = Guid.Empty; expected = LocalizedText.NetworkSwitchController_TakeAirSample_UserIdException; break;
            case "no flow rate": request.FlowRate = 0; expected = LocalizedText.NetworkSwitchController_TakeAirSample_FlowRateException; break;
            case "no duration": request.Duration = TimeSpan.Zero; expected = LocalizedText.NetworkSwitchController_TakeAirSample_DurationException; break;
            case "one sampler for both": request.TritiumSamplerId = iodine; expected = LocalizedText.NetworkSwitchController_TakeAirSample_SensorsSameException; break;
            default: (request.Types, request.TritiumSamplerId) = (TakeAirSampleType.Tritium, Guid.Empty); expected = LocalizedText.NetworkSwitchController_TakeAirSample_TritiumSamplerIdException; break;
        }

        // The controller gets null for both dependencies, so each refusal is expected before
        // either is used and before any switch is contacted.
        var response = await new NetworkSwitchController(null, null).TakeAirSample(request);

        Assert.False(response.Successful);
        Assert.Equal(expected, response.Message);
    }

    [Fact]
    public async Task An_air_sample_on_a_switch_that_cannot_be_reached_is_reported_as_faulted()
    {
        var request = new AirSampleRequest
        {
            IpAddress = "127.0.0.3", Types = TakeAirSampleType.Tritium, FlowRate = 50, Duration = TimeSpan.FromMinutes(5),
            TritiumSamplerId = Guid.NewGuid(), DefaultPoint = new GpsSamplePoint { UserId = Guid.NewGuid() },
        };
        // An empty service collection still yields a scope factory, because the built provider
        // registers one itself.
        var controller = new NetworkSwitchController(null, new ServiceCollection().BuildServiceProvider().GetRequiredService<IServiceScopeFactory>());

        var response = await controller.TakeAirSample(request);
        // The status is read for the same request from the same controller after TakeAirSample
        // returned.
        var status = controller.GetAirSampleStatus(request).Data;

        Assert.False(response.Successful);
        Assert.Equal((false, true, true), (status.IsRunning, status.IsFaulted, status.IsCompleted));
    }
}
