using BinarySerialization;
using Sylenix.Linq;

namespace QualaNor.Providers.SensorPortal.Models
{
    public class PortalRequestBody
    {
        [FieldOrder(0)]
        public PortalBodyHeader Header { get; set; }
        [FieldOrder(1)]
        public Adr1500PortalMeasurement Measurement { get; set; }
    }
}
