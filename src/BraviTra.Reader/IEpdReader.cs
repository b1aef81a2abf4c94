/*
 * Delegate signature for creating a COM port device for a given port asynchronously.
 */
using System.Threading.Tasks;
using Sylenix.IO.Ports.ComPort;

namespace BraviTra.Reader
{
    public delegate Task<IComPortDevice> EpdReaderFactory(Port port, CancellationToken token);
}
