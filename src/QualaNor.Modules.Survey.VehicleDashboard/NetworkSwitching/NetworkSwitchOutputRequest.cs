/*
 * Extends the status request with an outlet number and an on/off value, encoded as a query string
 * on the status URI.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Modules.Survey.VehicleDashboard.Resources;

namespace QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching
{
    [JSViewModel]
    public class NetworkSwitchOutputRequest : NetworkSwitchStatusRequest
    {
        [Display(nameof(LocalizedText.NetworkSwitchStatusRequest_Outlet), typeof(LocalizedText))]
        public uint Outlet { get; set; }

        [Display(nameof(LocalizedText.NetworkSwitchStatusRequest_Value), typeof(LocalizedText))]
        public bool Value { get; set; }

        public override Uri GetRequestUri()
        {
            // Outlet is unsigned, so only 0 and values above 2 can fail this check; 1 and 2 pass.
            if (this.Outlet < 1 || this.Outlet > 2)
            {
                throw new InvalidOperationException(LocalizedText.NetworkSwitchController_CheckOutlet);
            }

            var baseUrl = base.GetRequestUri();

            // Example: outlet 2 with Value true yields the base URI followed by "?outlet2=1";
            // false yields "=0".
            var relativePath = $"{baseUrl.AbsoluteUri}?outlet{this.Outlet}={(this.Value ? 1 : 0)}";
            var absoluteUrl = new Uri(relativePath);

            return absoluteUrl;
        }
    }
}
