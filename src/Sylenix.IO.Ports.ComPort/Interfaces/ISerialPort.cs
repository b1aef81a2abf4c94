using System.IO.Ports;

namespace Sylenix.IO.Ports.Interfaces
{
    /// <summary>
    /// The serial port members the readers use, so a reader can run over a real port or a fake.
    /// DataReceived is raised with the ISerialPort as sender.
    /// </summary>
    public interface ISerialPort : IDisposable
    {
        string PortName { get; }
        int BaudRate { get; set; }
        bool IsOpen { get; }
        bool DtrEnable { get; set; }
        bool RtsEnable { get; set; }
        string NewLine { get; set; }
        int ReadTimeout { get; set; }
        int BytesToRead { get; }

        event SerialDataReceivedEventHandler DataReceived;

        void Open();
        void Close();
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
        string ReadLine();
        void DiscardInBuffer();
        void DiscardOutBuffer();
    }
}
