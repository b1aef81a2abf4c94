/*
 * Base for dosemeter readings that carry an Hp10 dose rate and dose, each tagged with a unit type
 * and a localized label; Order -5 and -4 place them after Measurement's -10 to -7.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Providers
{
    public abstract class GammaDosemeterMeasurement : Measurement, IGammaDosemeterMeasurement
    {
        [Order(-5)]
        [UnitType(typeof(DoseRate))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp10DoseRate))]
        public double Hp10DoseRate { get; set; }

        [Order(-4)]
        [UnitType(typeof(Dose))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp10Dose))]
        public double Hp10Dose { get; set; }
    }
}
