using System;

namespace Sylenix.ElectronicDosemeter.Discovery
{
    /// <summary>
    /// Event arguments for the dosemeter discovered event.
    /// </summary>
    public abstract class DosemeterDiscoveredEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DosemeterDiscoveredEventArgs"/> class.
        /// </summary>
        /// <param name="connectionInfo">The connection information for the discovered device.</param>
        protected DosemeterDiscoveredEventArgs(IDosemeterConnectionInfo connectionInfo)
        {
            // Stored as given; SerialNo reads through this value, so a null connection info makes
            // SerialNo throw.
            ConnectionInfo = connectionInfo;
        }

        /// <summary>
        /// Gets the serial number of the discovered device.
        /// </summary>
        public string SerialNo => ConnectionInfo.SerialNo;

        /// <summary>
        /// Gets the connection information for the discovered device. This can be used to establish communication with the dosemeter.
        /// </summary>
        public IDosemeterConnectionInfo ConnectionInfo { get; }
    }

    /// <summary>
    /// Event arguments for the dosemeter discovered event.
    /// </summary>
    public abstract class DosemeterDiscoveredEventArgs<TDosemeterConnectionInfo> : DosemeterDiscoveredEventArgs
      where TDosemeterConnectionInfo : IDosemeterConnectionInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DosemeterDiscoveredEventArgs{TDosemeterConnectionInfo}"/> class.
        /// </summary>
        /// <param name="connectionInfo">The connection information for the discovered device.</param>
        protected DosemeterDiscoveredEventArgs(TDosemeterConnectionInfo connectionInfo) : base(connectionInfo)
        {
        }

        /// <summary>
        /// Gets the connection information for the discovered device. This can be used to establish communication with the dosemeter.
        /// </summary>
        public new TDosemeterConnectionInfo ConnectionInfo => (TDosemeterConnectionInfo)base.ConnectionInfo;
    }
}
