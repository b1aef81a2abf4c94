using System;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.Providers;
using Sylenix.IO.Ports.ComPort;

namespace Sylenix.Telemetry
{
    /// <summary>
    /// A device on a port that receives telemetry: started and stopped by its owner, it raises the
    /// raw bytes it moves and each measurement it decodes.
    /// </summary>
    public interface ITelemetryReceiver : IComPortDevice
    {
        Task StartReceiving(CancellationToken cancellationToken);

        Task StopReceiving(CancellationToken cancellationToken);

        event EventHandler<BytesEventArgs> BytesReceived;

        event EventHandler<BytesEventArgs> BytesSent;

        event EventHandler<MeasurementReceivedEventArgs> MeasurementReceived;
    }
}
