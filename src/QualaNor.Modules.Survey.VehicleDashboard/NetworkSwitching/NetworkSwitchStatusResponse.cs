/*
 * Maps the switch's JSON status reply. Property names follow the JSON keys, and every value is
 * text, so outlet states are compared as "1" or "0".
 */
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching
{
    [JSViewModel]
    public class NetworkSwitchStatusResponse
    {
        public string digitalInput1 { get; set; }
        public string digitalInput2 { get; set; }
        public string outlet1 { get; set; }
        public string outlet2 { get; set; }
        public string register1 { get; set; }
        public string utcTime { get; set; }
        public string timezoneOffset { get; set; }
        public string serialNumber { get; set; }
        public string minRecRefresh { get; set; }
    }
}
