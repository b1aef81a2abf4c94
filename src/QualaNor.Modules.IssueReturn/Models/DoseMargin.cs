/*
 * Carries optional Hp10 and Hp07 dose values, each tagged with the Dose unit type, plus a limit
 * percentage for each.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Modules.IssueReturn.Models
{
    [JSViewModel]
    public class DoseMargin
    {
        [UnitType(typeof(Dose))]
        public double? Hp10Dose { get; set; }
        [UnitType(typeof(Dose))]
        public double? Hp07Dose { get; set; }
        public double? Hp10DoseLimitPercent { get; set; }
        public double? Hp07DoseLimitPercent { get; set; }
    }
}
