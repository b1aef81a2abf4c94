/*
 * Describes a status request to a switch and builds its URI.
 */
using System;
using System.Net;
using Sylenix.CS.Attributes;
using QualaNor.Modules.Survey.VehicleDashboard.Resources;

namespace QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching
{
    [JSViewModel]
    public class NetworkSwitchStatusRequest
    {
        [Display(nameof(LocalizedText.NetworkSwitchStatusRequest_IpAddress), typeof(LocalizedText))]
        public string IpAddress { get; set; }

        /// <summary>
        /// The IP is validated again here because this object's IpAddress is a plain settable
        /// string. The address is then formatted from the parsed value into an http URI ending in
        /// customState.json, and derived requests build on that URI.
        /// </summary>
        public virtual Uri GetRequestUri()
        {
            if (string.IsNullOrWhiteSpace(IpAddress))
            {
                throw new InvalidOperationException(LocalizedText.NetworkSwitchController_IpAddressNotProvided);
            }

            if (!IPAddress.TryParse(this.IpAddress, out IPAddress ipAddress))
            {
                throw new InvalidOperationException(string.Format(LocalizedText.NetworkSwitchController_IpAddressInvalid, IpAddress));
            }

            var baseRequest = $"http://{ipAddress}/customState.json";
            var baseUri = new Uri(baseRequest);

            return baseUri;
        }
    }
}
