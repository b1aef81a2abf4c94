using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// Represents a dose limit assigned to users based on their format.
    /// This defines the maximum allowed dose for specific dosimeter types (Hp10/Hp07) within a specific time period.
    /// </summary>
    [JSViewModel]
    [Display(nameof(LocalizedText.DoseLimit), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.DoseLimits), typeof(LocalizedText))]
    public class DoseLimit : DbEntity, IDoseLimit, IValidatableEntity
    {
        #region Properties

        /// <summary>
        /// Human-readable name for the limit (e.g. "Worker Limit", "General Public").
        /// </summary>
        [Display(nameof(LocalizedText.DoseLimit_DoseLimitName), typeof(LocalizedText))]
        public string Name { get; set; }

        /// <summary>
        /// Maximum allowed dose for Hp10 limit. The Hp10 limit is the dose limit for the dose recorded on the workers torso worn dosimeter.
        /// Can be null if the limit type is not applicable.
        /// </summary>
        [Display(nameof(LocalizedText.DoseLimit_Hp10DoseLimit), typeof(LocalizedText))]
        [UnitType(typeof(Dose))]
        public double? Hp10DoseLimit { get; set; }

        /// <summary>
        /// Maximum allowed dose for Hp07 limit.
        /// Can be null if the limit type is not applicable.
        /// </summary>
        [Display(nameof(LocalizedText.DoseLimit_Hp07DoseLimit), typeof(LocalizedText))]
        [UnitType(typeof(Dose))]
        public double? Hp07DoseLimit { get; set; }

        /// <summary>
        /// Indicates if this dose limit is the default option to be applied to a format.
        /// </summary>
        [Display(nameof(LocalizedText.DoseLimit_IsDefault), typeof(LocalizedText))]
        public bool IsDefault { get; set; }

        /// <summary>
        /// The period over which the limit is enforced (e.g. Day, Week).
        /// </summary>
        [Display(nameof(LocalizedText.DoseLimit_Period), typeof(LocalizedText))]
        public DoseLimitPeriod Period { get; set; }

        /// <summary>
        /// The time of day that serves as the start of each period.
        /// Required for a daily period and must be null for every other period.
        /// </summary>
        [Display(nameof(LocalizedText.DoseLimit_PeriodStartTime), typeof(LocalizedText))]
        public TimeOnly? PeriodStartTime { get; set; }

        /// <summary>
        /// Indicates whether the "Classified" limit is applied.
        /// </summary>
        [Display(nameof(LocalizedText.DoseLimit_IsClassified), typeof(LocalizedText))]
        public bool? IsClassified { get; set; }

        #endregion Properties

        #region Methods

        /// <inheritdoc />
        public override string ToString()
        {
            // Returns Name unchanged, so this is null for an instance that has not passed
            // Validate.
            return Name;
        }

        /// <inheritdoc />
        public void Validate()
        {
            // Whitespace-only names are rejected as well as null or empty ones.
            if (string.IsNullOrWhiteSpace(Name))
            {
                throw new ValidationException(LocalizedText.DoseLimit_Exception_NameRequired);
            }

            // At least one of the two limits must be set; either may stay null as long as the
            // other has a value.
            if (Hp07DoseLimit is null && Hp10DoseLimit is null)
            {
                throw new ValidationException(LocalizedText.DoseLimit_Exception_Hp07orHp10Required);
            }

            // Comparing a null double? to zero yields false, so a missing Hp10 limit passes here
            // and only a set value of zero or below is rejected, e.g. null passes and 0 throws.
            if (Hp10DoseLimit <= 0)
            {
                throw new ValidationException(LocalizedText.DoseLimit_Exception_MustBeGreaterThanZero);
            }

            // Same rule for Hp07: null is allowed here, but a set value must be above zero.
            if (Hp07DoseLimit <= 0)
            {
                throw new ValidationException(LocalizedText.DoseLimit_Exception_MustBeGreaterThanZero);
            }

            // These two checks together tie the start time to the period: Daily needs one and
            // every other period must leave it null.
            if (Period != DoseLimitPeriod.Daily && PeriodStartTime != null)
            {
                throw new ValidationException(LocalizedText.DoseLimit_Exception_NonDailyPeriodRequiresNullStartTime);
            }

            if (Period == DoseLimitPeriod.Daily && PeriodStartTime == null)
            {
                throw new ValidationException(LocalizedText.DoseLimit_Exception_DailyPeriodRequiresStartTime);
            }
        }

        #endregion Methods
    }
}
