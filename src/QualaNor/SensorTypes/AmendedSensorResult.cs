/*
 * Pairs a sensor result with the reason it was changed.
 */
using Sylenix.CS.Attributes;

namespace QualaNor.SensorTypes
{
    [JSViewModel]
    public class AmendedSensorResult
    {
        public SensorResult SensorResult { get; set; }

        public string ReasonForAmendment { get; set; }
    }
}
