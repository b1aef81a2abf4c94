/*
 * Simulates a switch in memory. Outlet 1's state is kept in a string field and returned after a
 * short delay, with no HTTP call. The base constructor still validates the IP.
 */
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching
{
    public class DebugNetworkSwitch : NetworkSwitch
    {
        private string outlet1 = "0";

        public DebugNetworkSwitch(string ipAddress) : base(ipAddress)
        {
        }

        public override async Task<NetworkSwitchStatusResponse> GetStatus(CancellationToken cancellationToken)
        {
            await Task.Delay(10).ConfigureAwait(false);

            // Only outlet1 is filled in; the other response fields stay null.
            var response = new NetworkSwitchStatusResponse()
            {
                outlet1 = outlet1
            };

            return response;
        }

        /// <summary>
        /// This override replaces the base version, so the base check that the reported outlet
        /// matches the requested value does not run here.
        /// </summary>
        protected override async Task<NetworkSwitchStatusResponse> TurnOnOff(bool value, CancellationToken cancellationToken)
        {
            await Task.Delay(10).ConfigureAwait(false);

            this.outlet1 = value ? "1" : "0";

            var state = await this.GetStatus(cancellationToken).ConfigureAwait(false);

            return state;
        }
    }
}
