/*
 * Contract for a disposable device on a Port, initialized asynchronously with a success flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.IO.Ports.ComPort
{
    public interface IComPortDevice : IDisposable
    {
        public Port Port { get; }
        public Task<bool> TryInitialize(CancellationToken token);
    }
}
