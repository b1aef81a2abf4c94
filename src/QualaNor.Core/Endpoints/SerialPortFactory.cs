using System.IO.Ports;
using QualaNor.Core.DbModels.Endpoints;

namespace QualaNor.Core.Endpoints
{
    /// <summary>
    /// Builds the (closed) port a serial endpoint reads: 9600 or 115200 baud 8N1, or 9600 baud 7E2.
    /// </summary>
    public static class SerialPortFactory
    {
        public static SerialPort FromEndpoint(SerialEndpoint endpoint) => endpoint.Mode switch
        {
            SerialMode.Mode115200 => new SerialPort(endpoint.ComPort, 115200, Parity.None, 8, StopBits.One),
            SerialMode.Mode96007E2 => new SerialPort(endpoint.ComPort, 9600, Parity.Even, 7, StopBits.Two),
            _ => new SerialPort(endpoint.ComPort, 9600, Parity.None, 8, StopBits.One),
        };
    }
}
