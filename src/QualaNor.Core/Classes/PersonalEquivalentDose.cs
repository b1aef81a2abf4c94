/*
 * Holds a pair of dose readings, each marked with the Dose unit type, where the second reading is
 * optional.
 */
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Core.Classes
{
    public class PersonalEquivalentDose
    {
        [UnitType(typeof(Dose))]
        public double Hp10Dose { get; set; }

        [UnitType(typeof(Dose))]
        public double? Hp07Dose { get; set; }
    }
}
