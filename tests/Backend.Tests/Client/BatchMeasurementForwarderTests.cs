/*
 * Checks that a BatchMeasurementForwarder can be disposed twice without throwing, and that once
 * stopped it reports IsForwarding false even after a heart-rate measurement is handed to it.
 */
using BraviTra.Telemetry;
using BraviTra.Telemetry.Interfaces;
using QualaNor.Providers;
using QualaNor.SensorTypes.HeartRateMonitor;
using Xunit;

namespace Backend.Tests.Client;

public class BatchMeasurementForwarderTests
{
    private class AppState : ITelemetryAppState
    {
        public string AccessToken => "token";
        public string ServerThumbprint => null;
    }

    [Fact]
    public async Task A_stopped_forwarder_can_be_stopped_again_and_takes_no_more_measurements()
    {
        var sensorType = new HeartRateMonitorSensorType().SensorTypes.Single();
        var forwarder = new BatchMeasurementForwarder("http://127.0.0.1:9/", new AppState());

        // xUnit fails the test on any exception, so the second Dispose in a row must not throw.
        forwarder.Dispose();
        forwarder.Dispose();
        await forwarder.ProcessMeasurements(new MeasurementReceivedEventArgs("1", sensorType, new HeartRateMonitorMeasurement { HeartRate = 72 }), CancellationToken.None);

        Assert.False(forwarder.IsForwarding);
    }
}
