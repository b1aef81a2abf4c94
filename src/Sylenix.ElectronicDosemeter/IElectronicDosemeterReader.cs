using System;
using System.Threading.Tasks;
using System.Threading;
using Sylenix.ElectronicDosemeter.Discovery;

namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// Represents a reader for electronic dosemeters.
    /// </summary>
    public interface IElectronicDosemeterReader : IDisposable
    {
        /// <summary>
        /// Occurs when a dosemeter is discovered by the reader.
        /// </summary>
        event EventHandler<DosemeterDiscoveredEventArgs> EpdDiscovered;

        /// <summary>
        /// Gets the unique identifier of the reader.
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// Starts the discovery of electronic dosemeters and starts receiving discovery event notifications via the <see cref="EpdDiscovered"/> event.
        /// </summary>
        /// <param name="token">The cancellation token whose cancellation will stop the discovery process.</param>
        /// <returns>The discovery task.</returns>
        Task StartDiscovery(CancellationToken token);

        /// <summary>
        /// Stops the discovery of electronic dosemeters and stops receiving discovery event notifications.
        /// </summary>
        /// <param name="token">The cancellation token passed by the caller.</param>
        /// <returns>The stop task.</returns>
        Task StopDiscovery(CancellationToken token);

        /// <summary>
        /// Starts a session with an electronic dosemeter.
        /// </summary>
        /// <param name="connectionInfo">The information required to start a session with a dosemeter.</param>
        /// <param name="token">The cancellation token passed by the caller.</param>
        /// <returns>The start session task.</returns>
        Task<IElectronicDosemeter> StartSession(IDosemeterConnectionInfo connectionInfo, CancellationToken token);

        /// <summary>
        /// Ends a previously started dosemeter session.
        /// </summary>
        /// <param name="device">The device to end the session.</param>
        /// <param name="token">The cancellation token passed by the caller.</param>
        /// <param name="deviceBeep">The device beep mode when ending a session.</param>
        /// <param name="waitForRemoval">Wait for the EPD to be removed from power before continuing.</param>
        /// <returns>The end session task.</returns>
        Task EndSession(IElectronicDosemeter device, CancellationToken token, DosemeterBeep deviceBeep = DosemeterBeep.None, bool waitForRemoval = true);

        /// <summary>
        /// Validates if a dosemeter connection information (e.g. <see cref="IDosemeterConnectionInfo"/>) is valid for the dosemeter reader and connection types supported.
        /// </summary>
        /// <param name="connectionInfo">The dosemeter connection information to validate.</param>
        /// <returns>True if valid; otherwise, false.</returns>
        bool IsConnectionInfoValid(IDosemeterConnectionInfo connectionInfo);

        /// <summary>
        /// Validates if an electronic dosemeter is valid for the dosemeter reader and connection types supported.
        /// </summary>
        /// <param name="device">The dosemeter to validate.</param>
        /// <returns>True if valid; otherwise, false.</returns>
        bool IsSessionValid(IElectronicDosemeter device);
    }
}
