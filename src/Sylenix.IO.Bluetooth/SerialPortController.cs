/*
 * Wraps a serial port set to 8 data bits, no parity and one stop bit, at 57600 baud unless another
 * rate is given, with 1.5-second read and write timeouts. Open must be called before any reading
 * or writing. Reads go asynchronously through the port's base stream, while writes use the port's
 * blocking Write. Dispose closes the port if it is open and then releases it.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.IO.Ports.ComPort;

namespace Sylenix.IO.Bluetooth
{
    public class SerialPortController : ISerialPortController
    {
        public SerialPortController(Port port, int baudRate = 57600)
        {
            serialPort = new SerialPort(port.Descriptor, baudRate, Parity.None, 8, StopBits.One)
            {
                WriteTimeout = (int)COMMAND_TIMEOUT.TotalMilliseconds,
                ReadTimeout = (int)COMMAND_TIMEOUT.TotalMilliseconds,
                ReadBufferSize = 40960,

                // The device firmware expects this to be enabled in order to give permission for the device to talk.
                DtrEnable = true,
            };
        }

        public void Dispose()
        {
            // Close runs only while the port is open, but Dispose runs in both cases.
            if (serialPort.IsOpen)
            {
                serialPort.Close();
            }
            serialPort.Dispose();
        }

        public void Open()
        {
            // SerialPort.Open throws if the port is missing or already in use, and nothing here
            // catches that.
            serialPort.Open();
        }

        public bool IsOpen => serialPort.IsOpen;

        public override string ToString()
        {
            return serialPort.PortName;
        }

        public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return serialPort.BaseStream.ReadAsync(buffer, offset, count, cancellationToken);
        }

        public Task<byte[]> ReadUntilAsync(byte[] enSequence, CancellationToken cancellationToken, int maxLength = 4096)
        {
            return serialPort.BaseStream.ReadUntilAsync(enSequence, cancellationToken, maxLength);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            serialPort.Write(buffer, offset, count);
        }

        private readonly SerialPort serialPort;

        private static readonly TimeSpan COMMAND_TIMEOUT = TimeSpan.FromMilliseconds(1500);
    }
}
