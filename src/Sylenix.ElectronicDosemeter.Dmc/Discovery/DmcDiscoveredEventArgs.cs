/*
 * Event data raised when a DMC dosemeter is discovered; it exposes the device model read from the
 * connection info it carries.
 */
using Sylenix.ElectronicDosemeter.Discovery;
using QualaNor.SensorTypes.Dmc;

namespace Sylenix.ElectronicDosemeter.Dmc.Discovery;

public class DmcDiscoveredEventArgs : DosemeterDiscoveredEventArgs<DmcConnectionInfo>
{
    internal DmcDiscoveredEventArgs(DmcConnectionInfo connectionInfo) : base(connectionInfo)
    {
    }

    public DmcModel DmcModel => ConnectionInfo.DmcModel;
}
