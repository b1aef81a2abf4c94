/*
 * Creates a NetworkSwitch for an IP string; that constructor rejects blank or unparseable input.
 */
using QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching;

namespace QualaNor.Modules.Survey.VehicleDashboard.Controllers
{
    public class NetworkSwitchFactory
    {
        public NetworkSwitch Create(string ipAddress)
        {
            return new NetworkSwitch(ipAddress);
        }
    }
}
