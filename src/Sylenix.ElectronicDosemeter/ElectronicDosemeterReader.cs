using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.ElectronicDosemeter.Discovery;
using Sylenix.Logging;

namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// Reader used to dicover a read a connected EPD
    /// </summary>
    public abstract class ElectronicDosemeterReader<TElectronicDosemeter, TDosemeterConnectionInfo> : IElectronicDosemeterReader
      where TElectronicDosemeter : IElectronicDosemeter
      where TDosemeterConnectionInfo : IDosemeterConnectionInfo
    {
        /// <summary>
        /// A unique identifier for the reader.
        /// </summary>
        /// <remarks>
        /// This is used to identify the reader when electronic dosimeters are read.
        /// It is used to ensure that the compatible reader is used to end sessions.
        /// </remarks>
        public Guid ID { get; } = Guid.NewGuid();

        /// <summary>
        /// Raised when an EPD is discovered.
        /// </summary>
        public event EventHandler<DosemeterDiscoveredEventArgs> EpdDiscovered;

        /// <summary>
        /// Checks if the connection information is valid for this reader which 
        /// means that it is the correct type and was created by this reader.
        /// </summary>
        public bool IsConnectionInfoValid(IDosemeterConnectionInfo connectionInfo)
        {
            // A connection info of the right type from another reader instance is rejected,
            // because the ReaderId must match this instance's ID.
            return connectionInfo is TDosemeterConnectionInfo && connectionInfo.ReaderId == ID;
        }

        /// <summary>
        /// Checks if the device is valid for this reader which
        /// means the device is the correct type and was created by this reader.
        /// </summary>
        public bool IsSessionValid(IElectronicDosemeter device)
        {
            // Reads device.ConnectionInfo without a null check, so the device must carry
            // connection info when it is of the matching type.
            return device is TElectronicDosemeter && device.ConnectionInfo.ReaderId == ID;
        }

        /// <summary>
        /// Raises the EpdDiscovered event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected void OnEpdDiscovered(DosemeterDiscoveredEventArgs e)
        {
            // The null-conditional call makes raising safe when nobody is subscribed; handlers run
            // on the discovering thread.
            EpdDiscovered?.Invoke(this, e);
        }

        /// <summary>
        /// Dispose the EPD reader
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// End session with EPD
        /// </summary>
        public abstract Task EndSession(IElectronicDosemeter device, CancellationToken token, DosemeterBeep deviceBeep = DosemeterBeep.None, bool waitForRemoval = true);

        /// <summary>
        /// Start EPD discovery
        /// </summary>
        public abstract Task StartDiscovery(CancellationToken token);

        /// <summary>
        /// Start session with EPD
        /// </summary>
        public abstract Task<IElectronicDosemeter> StartSession(IDosemeterConnectionInfo connectionInfo, CancellationToken token);

        /// <summary>
        /// Stop EPD discovery
        /// </summary>
        public abstract Task StopDiscovery(CancellationToken token);
    }
}
