/*
 * Forwards each ISerialPort member to a wrapped SerialPort. It subscribes to the port's
 * DataReceived in the constructor and re-raises that event to its own subscribers with itself as
 * the sender. Dispose detaches that subscription and then disposes the port, so the wrapper ends
 * the port's lifetime.
 */
using System.IO.Ports;

namespace Sylenix.IO.Ports.Interfaces
{
    /// <summary>
    /// ISerialPort over a System.IO.Ports.SerialPort.
    /// </summary>
    public class SerialPortWrapper : ISerialPort
    {
        private readonly SerialPort serialPort;
        /// <summary>
        /// Subscribers are kept here rather than on the port, so they see the wrapper, not the
        /// SerialPort, as the sender.
        /// </summary>
        private SerialDataReceivedEventHandler dataReceived;

        public SerialPortWrapper(SerialPort serialPort)
        {
            this.serialPort = serialPort ?? throw new ArgumentNullException(nameof(serialPort));
            // Subscribed once for the wrapper's lifetime; the handler passes the event on only
            // when someone has subscribed.
            this.serialPort.DataReceived += OnDataReceived;
        }

        public string PortName => serialPort.PortName;
        public int BaudRate { get => serialPort.BaudRate; set => serialPort.BaudRate = value; }
        public bool IsOpen => serialPort.IsOpen;
        public bool DtrEnable { get => serialPort.DtrEnable; set => serialPort.DtrEnable = value; }
        public bool RtsEnable { get => serialPort.RtsEnable; set => serialPort.RtsEnable = value; }
        public string NewLine { get => serialPort.NewLine; set => serialPort.NewLine = value; }
        public int ReadTimeout { get => serialPort.ReadTimeout; set => serialPort.ReadTimeout = value; }
        public int BytesToRead => serialPort.BytesToRead;

        public event SerialDataReceivedEventHandler DataReceived
        {
            add => dataReceived += value;
            remove => dataReceived -= value;
        }

        public void Open() => serialPort.Open();
        public void Close() => serialPort.Close();
        public int Read(byte[] buffer, int offset, int count) => serialPort.Read(buffer, offset, count);
        public void Write(byte[] buffer, int offset, int count) => serialPort.Write(buffer, offset, count);
        public string ReadLine() => serialPort.ReadLine();
        public void DiscardInBuffer() => serialPort.DiscardInBuffer();
        public void DiscardOutBuffer() => serialPort.DiscardOutBuffer();

        public void Dispose()
        {
            // Detached before disposal, so the port no longer holds the wrapper's handler.
            serialPort.DataReceived -= OnDataReceived;
            serialPort.Dispose();
        }

        public override string ToString() => PortName;

        /// <summary>
        /// SerialPort raises DataReceived on a secondary thread, so subscribers run there too.
        /// </summary>
        private void OnDataReceived(object sender, SerialDataReceivedEventArgs e) => dataReceived?.Invoke(this, e);
    }
}
