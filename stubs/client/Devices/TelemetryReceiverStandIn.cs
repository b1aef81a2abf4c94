// Stand-in for a telemetry receiver, a device: a radio that hears the dosimeters near it. While the client receives
// from its port, each reading it hears reaches the client through the client's own receiver class as a measurement.
using System;
using System.Threading;
using System.Threading.Tasks;
using BraviTra.Telemetry;
using QualaNor.Providers;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Telemetry;

namespace BraviTra.Devices
{
    public class TelemetryReceiverStandIn
    {
        private event Func<MeasurementReceivedEventArgs, Task> Heard;

        public TelemetryReceiverStandIn(Port port) => Port = port;

        public Port Port { get; }

        /// <summary>A reading on the air; nothing hears it while no receiver is started.</summary>
        public Task Hear(MeasurementReceivedEventArgs reading) => Heard?.Invoke(reading) ?? Task.CompletedTask;

        /// <summary>Opens the port: the receiver the client starts, stops and disposes.</summary>
        public ITelemetryReceiver Open() => new Receiver(this);

        private class Receiver(TelemetryReceiverStandIn radio) : TelemetryReceiver(radio.Port)
        {
            public override Task<bool> TryInitialize(CancellationToken token) => Task.FromResult(true);

            public override Task StartReceiving(CancellationToken cancellationToken)
            {
                radio.Heard -= OnMeasurementReceived;
                radio.Heard += OnMeasurementReceived;
                SerialConnectionStatus = ConnectionStatus.Connected;
                TelemetryReceiverStatus = TelemetryReceiverStatus.Connected;
                return Task.CompletedTask;
            }

            public override Task StopReceiving(CancellationToken cancellationToken)
            {
                radio.Heard -= OnMeasurementReceived;
                SerialConnectionStatus = ConnectionStatus.Disconnected;
                TelemetryReceiverStatus = TelemetryReceiverStatus.None;
                return Task.CompletedTask;
            }
        }
    }
}
