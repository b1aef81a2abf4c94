using QualaNor.SensorTypes.Epd.Abstractions;

namespace QualaNor.Providers.TruDose
{
    /// <summary>
    /// What is known of one dosemeter, gathered from its separate announce frames.
    /// </summary>
    public class SensorCacheEntry
    {
        public string SerialNumber { get; set; }

        public BaseEpdMeasurement Measurement { get; set; }
    }
}
