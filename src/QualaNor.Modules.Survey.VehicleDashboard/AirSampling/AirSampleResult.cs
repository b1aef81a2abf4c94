/*
 * Holds one air sample's result: the sampler type and the sample number recorded for it.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.AirSampler;

namespace QualaNor.Modules.Survey.VehicleDashboard.AirSampling
{
    [JSViewModel]
    public class AirSampleResult
    {
        public AirSampleType Type { get; set; }
        public string SampleNumber { get; set; }
    }
}
