/*
 * Adds the Hp07 dose rate and dose readings to the gamma measurement, so a beta-gamma reading
 * carries both Hp10 and Hp07 values; Order -3 and -2 follow the Hp10 fields at -5 and -4.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Providers
{
    public abstract class BetaGammaDosemeterMeasurement : GammaDosemeterMeasurement, IBetaGammaDosemeterMeasurement
    {
        [Order(-3)]
        [UnitType(typeof(DoseRate))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp07DoseRate))]
        public double Hp07DoseRate { get; set; }

        [Order(-2)]
        [UnitType(typeof(Dose))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp07Dose))]
        public double Hp07Dose { get; set; }
    }
}
