/*
 * Base for per-device serial control: each subclass states its top baud rate and how a rate change
 * is carried out. The shared Initialize opens the port unless it is already open, and logs either
 * case.
 */
using Sylenix.IO.Ports.Interfaces;
using Sylenix.Logging;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

namespace Sylenix.EpdReader.Serial.Internal;

internal abstract class ReaderControlBase
{
    [UsedImplicitly]
    protected static ILogger log => LogHelper.GetLogger<ReaderControlBase>();
    /// <summary>
    /// SerialEpdReader copies this into its options when the caller left MaxBaudRate unset.
    /// </summary>
    public abstract uint MaxBaudRate { get; }
    /// <summary>
    /// Subclasses call this first and then set their control lines. An already-open port is left as
    /// it is, with a warning rather than an exception.
    /// </summary>
    public virtual void Initialize([NotNull] ISerialPort port)
    {
        if (!port.IsOpen)
        {
            log.Info(m => m("Connecting to port {0} @ {1}...", port.PortName, port.BaudRate));
            port.Open();
            log.Info(m => m("Connected to port {0} @ {1}.", port.PortName, port.BaudRate));
        }
        else
        {
            log.Warn(m => m("Will not connect to port {0} @ {1} because it is already open.", port.PortName, port.BaudRate));
        }
    }

    public abstract void SetBaudRate([NotNull] ISerialPort port, uint baudRate);
}
