using System;
using System.Runtime.CompilerServices;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.DoseSummaries;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// Represents a specific period dose that is used to perform validation against dosimetry entries uploaded from devices.
    /// </summary>
    [JSViewModel]
    [Display(nameof(LocalizedText.DosePeriodSummary), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.DosePeriodSummaries), typeof(LocalizedText))]
    public class DosePeriodSummary : DoseSummary, IValidatableEntity
    {
        #region Properties

        /// <summary>
        /// Gets or sets the unique identifier of the user this summary belongs to.
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// Navigation property to the user.
        /// </summary>
        [JsonIgnore]
        [Display(nameof(LocalizedText.DosePeriodSummary_User), typeof(LocalizedText))]
        public virtual User User { get; set; }

        /// <summary>
        /// Gets or sets the type of period this summary represents.
        /// </summary>
        [Display(nameof(LocalizedText.DosePeriodSummary_PeriodType), typeof(LocalizedText))]
        public DosePeriodType PeriodType { get; set; }

        /// <summary>
        /// Gets or sets the start date of the period (Date only, no time component).
        /// Since this is a daily summary resolution, the time component is redundant.
        /// </summary>
        [Display(nameof(LocalizedText.DosePeriodSummary_PeriodStartDate), typeof(LocalizedText))]
        public DateOnly PeriodStartDate { get; set; }

        #endregion Properties

        #region Methods

        /// <inheritdoc />
        public override void Validate()
        {
            // Base checks run first, so their exceptions take precedence over the ones below.
            base.Validate();

            // Guid.Empty is the default for an unassigned Guid, so this catches a summary saved
            // without a user.
            if (UserId == Guid.Empty)
            {
                throw new ValidationException(LocalizedText.DosePeriodSummary_Exception_UserId_Required);
            }

            // None is treated as "not set" rather than as a valid period.
            if (PeriodType == DosePeriodType.None)
            {
                throw new ValidationException(LocalizedText.DosePeriodSummary_Exception_PeriodType_Required);
            }

            // DateOnly defaults to MinValue, so an unassigned start date fails here.
            if (PeriodStartDate == DateOnly.MinValue)
            {
                throw new ValidationException(LocalizedText.DosePeriodSummary_Exception_PeriodStartDate_Required);
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // FiveYear shows the start year and the year five later, e.g. a start of 2020-01-01
            // gives "2020-2025".
            var formattedDate = PeriodType switch
            {
                DosePeriodType.Monthly => PeriodStartDate.ToString("MMM yyyy"),
                DosePeriodType.Yearly => PeriodStartDate.ToString("yyyy"),
                DosePeriodType.FiveYear => $"{PeriodStartDate:yyyy}-{PeriodStartDate.AddYears(5):yyyy}",
                _ => PeriodStartDate.ToString()
            };

            // An explicit "+" is added for zero or above; negative values already print their own
            // "-". For example, an Hp10 dose of 0.5 shows as "Hp10: +0.5".
            return $"Hp10: {(Hp10Dose >= 0 ? "+" : "")}{Hp10Dose}, Hp07: {(Hp07Dose >= 0 ? "+" : "")}{Hp07Dose} | {PeriodType} | {formattedDate}";
        }
        #endregion Methods
    }
}
