using QualaNor.Providers;
using QualaNor.Providers.RadHaloBinary.Resources;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;
using Sylenix.CS.Attributes;
using CommonText = QualaNor.SensorTypes.Resources.LocalizedText;

namespace QualaNor.SensorTypes.RadHalo
{
    /// <summary>
    /// One RadHalo reading: the dose rate and the gamma (GM), MCA and neutron counts of the foreground measurement.
    /// </summary>
    public class RadHaloMeasurement : Measurement
    {
        [UnitType(typeof(DoseRate))]
        [Display("DoseRate", typeof(CommonText))]
        public double DoseRate { get; set; }

        [Display("RadHaloMeasurement_GammaCounts", typeof(LocalizedText))]
        public double GammaCounts { get; set; }

        [Display("RadHaloMeasurement_McaCounts", typeof(LocalizedText))]
        public double McaCounts { get; set; }

        [Display("RadHaloMeasurement_NeutronCounts", typeof(LocalizedText))]
        public double NeutronCounts { get; set; }
    }
}
