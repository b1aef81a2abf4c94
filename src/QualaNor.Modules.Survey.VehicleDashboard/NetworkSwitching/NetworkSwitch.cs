/*
 * Controls outlet 1 of a network power switch over HTTP. The constructor parses the IP. GetStatus
 * reads the switch state, and TurnOn and TurnOff set outlet 1 and check the state the switch
 * reports back. All traffic goes through GetCustomState, which builds the URI from the request
 * object, sends a GET, throws on a non-success status and deserializes the JSON body. GetStatus
 * and TurnOnOff are virtual, so a subclass can replace the HTTP path.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QualaNor.Modules.Survey.VehicleDashboard.Resources;

namespace QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching
{
    public class NetworkSwitch
    {
        /// <summary>
        /// Null or whitespace input throws the "not provided" message. Text that IPAddress.TryParse
        /// rejects, such as a host name, throws the "invalid" message.
        /// </summary>
        public NetworkSwitch(string ipAddress)
        {
            if (string.IsNullOrWhiteSpace(ipAddress))
            {
                throw new InvalidOperationException(LocalizedText.NetworkSwitchController_IpAddressNotProvided);
            }

            if (!IPAddress.TryParse(ipAddress, out IPAddress bob))
            {
                throw new InvalidOperationException(string.Format(LocalizedText.NetworkSwitchController_IpAddressInvalid, ipAddress));
            }

            // Requests later use ToString on this parsed value, so they carry the normalized
            // address rather than the caller's raw text.
            this.IpAddress = bob;
        }

        public IPAddress IpAddress { get; set; }

        public virtual Task<NetworkSwitchStatusResponse> GetStatus(CancellationToken cancellationToken)
        {
            var request = new NetworkSwitchStatusRequest { IpAddress = this.IpAddress.ToString() };
            return this.GetCustomState(request, cancellationToken);
        }

        public Task<NetworkSwitchStatusResponse> TurnOn(CancellationToken cancellationToken)
        {
            return this.TurnOnOff(true, cancellationToken);
        }

        public Task<NetworkSwitchStatusResponse> TurnOff(CancellationToken cancellationToken)
        {
            return this.TurnOnOff(false, cancellationToken);
        }

        /// <summary>
        /// The outlet is fixed at 1. The switch's reply is checked against the requested value.
        /// Example: asking for on, with the reply showing outlet1 as "0", throws the "failed to
        /// turn on" message.
        /// </summary>
        protected virtual async Task<NetworkSwitchStatusResponse> TurnOnOff(bool value, CancellationToken cancellationToken)
        {
            var request = new NetworkSwitchOutputRequest { IpAddress = this.IpAddress.ToString(), Outlet = 1, Value = value };
            var response = await this.GetCustomState(request, cancellationToken).ConfigureAwait(false);

            if (response.outlet1 != ((value) ? "1" : "0"))
            {
                string message = value
                    ? LocalizedText.NetworkSwitchController_FailedTurnOnNetworkSwitch
                    : LocalizedText.NetworkSwitchController_FailedTurnOffNetworkSwitch;

                throw new InvalidOperationException(message);
            }

            return response;
        }

        /// <summary>
        /// The parameter has the base request type, so an output request's overridden GetRequestUri
        /// adds the outlet query.
        /// </summary>
        private async Task<NetworkSwitchStatusResponse> GetCustomState(
            NetworkSwitchStatusRequest request,
            CancellationToken cancellationToken
        )
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            var uri = request.GetRequestUri();

            using (var httpClient = new HttpClient())
            {
                // Cancelling the token aborts the GET with an OperationCanceledException.
                var response = await httpClient.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                // Any non-2xx status throws HttpRequestException before the body is read.
                response.EnsureSuccessStatusCode();

                var json = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                // Newtonsoft matches JSON keys to the response's property names without regard to
                // case.
                var state = JsonConvert.DeserializeObject<NetworkSwitchStatusResponse>(json);

                return state;
            }
        }
    }
}
