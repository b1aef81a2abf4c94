/*
 * Defines an asynchronous, cancellable factory that produces a telemetry receiver for a port, or
 * null.
 */
using System.Threading;
using System.Threading.Tasks;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Telemetry;

namespace BraviTra.Telemetry;

public delegate Task<ITelemetryReceiver?> TelemetryReceiverFactory(Port port, CancellationToken cancellationToken);
