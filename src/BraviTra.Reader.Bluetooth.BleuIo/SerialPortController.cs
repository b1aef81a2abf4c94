/*
 * Opens the serial port named by a Port's Descriptor at 57600 baud, 8 data bits, no parity and one
 * stop bit, with DTR raised. It offers raw asynchronous reads and blocking writes, and Open must
 * be called before either.
 */
using Sylenix.IO.Ports.ComPort;
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace BraviTra.Reader.Bluetooth.BleuIo;

public class SerialPortController : IDisposable
{
    private readonly SerialPort serialPort;
    /// <summary>
    /// 1500 ms limit for the port's synchronous reads and writes; a Write that cannot finish in
    /// time throws TimeoutException.
    /// </summary>
    private static readonly TimeSpan COMMAND_TIMEOUT = TimeSpan.FromMilliseconds(1500);

    public SerialPortController(Port port)
    {
        serialPort = new SerialPort(
            port.Descriptor,
            57600,
            Parity.None,
            8,
            StopBits.One)
        {
            WriteTimeout = (int)COMMAND_TIMEOUT.TotalMilliseconds,
            ReadTimeout = (int)COMMAND_TIMEOUT.TotalMilliseconds,
            ReadBufferSize = 4096 * 10,
            DtrEnable = true
        };
    }

    public void Dispose()
    {
        if (serialPort.IsOpen)
        {
            serialPort.Close();
        }

        serialPort.Dispose();
    }

    public void Open()
    {
        serialPort.Open();
    }

    public bool IsOpen => serialPort.IsOpen;

    public override string ToString()
    {
        return this.serialPort.PortName;
    }

    /// <summary>
    /// Reads from the port's base stream; the token can cancel the wait, and the result may be
    /// fewer bytes than count.
    /// </summary>
    public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
        return this.serialPort.BaseStream.ReadAsync(buffer, offset, count, cancellationToken);
    }

    public void Write(byte[] buffer, int offset, int count)
    {
        this.serialPort.Write(buffer, offset, count);
    }
}
