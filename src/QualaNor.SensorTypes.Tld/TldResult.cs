/*
 * Models a TLD sensor result with four optional dose readings, derives the highest dose that is
 * set, and refuses validation when every reading is missing.
 */
namespace QualaNor.SensorTypes.Tld {

    using System.Linq;

    using Sylenix.CS.Attributes;
    using Sylenix.Observable.Validation;

    using QualaNor.SensorTypes.Attributes;
    using QualaNor.SensorTypes.Tld.Strings;
    using QualaNor.SensorTypes.Units;

    [JSViewModel]
    public class TldResult : SensorResult {

        [Display("TldResult_Dose1", typeof(LocalizedText))]
        [UnitType(typeof(Dose))]
        public double? Dose1 { get; set; }

        [Display("TldResult_Dose2", typeof(LocalizedText))]
        [UnitType(typeof(Dose))]
        public double? Dose2 { get; set; }

        [Display("TldResult_Dose3", typeof(LocalizedText))]
        [UnitType(typeof(Dose))]
        public double? Dose3 { get; set; }

        [Display("TldResult_Dose4", typeof(LocalizedText))]
        [UnitType(typeof(Dose))]
        public double? Dose4 { get; set; }

        /// <summary>
        /// Nulls are dropped before taking the maximum: Dose1 = 2.5 and Dose3 = 4.0 give 4.0; with
        /// all four null, Max on the empty sequence throws InvalidOperationException.
        /// </summary>
        [Display("TldResult_MaxDose", typeof(LocalizedText))]
        [UnitType(typeof(Dose))]
        public double MaxDose => (new double?[] { this.Dose1, this.Dose2, this.Dose3, this.Dose4 }).Where(m => m.HasValue).Max(m => m.Value);

        public override void Validate() {
            if((new double?[] { this.Dose1, this.Dose2, this.Dose3, this.Dose4 }).All(m => !m.HasValue)) {
                throw new ValidationException(LocalizedText.TldResult_Exception_AtLeastOneDoseRequired);
            }

            // The dose check runs first, so a result with no doses fails before any base rule is
            // applied.
            base.Validate();
        }

    }

}
