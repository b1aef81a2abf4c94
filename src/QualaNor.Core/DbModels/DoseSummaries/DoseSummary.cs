/*
 * Base class for dose summaries. It holds Hp10 and Hp07 dose values in the Dose unit and defines
 * the validation that every derived summary starts from.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels.DoseSummaries
{
    public abstract class DoseSummary : DbEntity, IValidatableEntity
    {
        [UnitType(typeof(Dose))]
        [Display(nameof(LocalizedText.DoseSummary_Hp10Dose), typeof(LocalizedText))]
        public double Hp10Dose { get; set; }

        [UnitType(typeof(Dose))]
        [Display(nameof(LocalizedText.DoseSummary_Hp07Dose), typeof(LocalizedText))]
        public double Hp07Dose { get; set; }

        #region Public Methods

        public virtual void Validate()
        {
            // Zero is allowed. Either dose below zero, such as an Hp07Dose of -0.1, rejects the
            // record with a single shared message.
            if (Hp10Dose < 0 || Hp07Dose < 0)
            {
                throw new ValidationException(LocalizedText.DoseSummary_Exception_NegativeDoses);
            }
        }
        #endregion Public Methods
    }
}
