/*
 * Dose limit periods, each shown through a localized display name looked up by property name in
 * the LocalizedText resources.
 */
using Sylenix.CS.Attributes;
using DisplayAttribute = Sylenix.CS.Attributes.DisplayAttribute;
using QualaNor.Core.DbModels.Resources;

namespace QualaNor.Core.DbModels
{
    public enum DoseLimitPeriod
    {
        [Display(nameof(LocalizedText.DoseLimitPeriod_Year), typeof(LocalizedText))]
        Year,

        [Display(nameof(LocalizedText.DoseLimitPeriod_Quarter), typeof(LocalizedText))]
        Quarter,

        [Display(nameof(LocalizedText.DoseLimitPeriod_Month), typeof(LocalizedText))]
        Month,

        [Display(nameof(LocalizedText.DoseLimitPeriod_Day), typeof(LocalizedText))]
        Day,

        /// <summary>
        /// Aliases carry no Display attribute and reuse existing values; Yearly and Annually both
        /// equal Year (0).
        /// </summary>
        Yearly = Year,
        Annually = Year,
        Quarterly = Quarter,
        Monthly = Month,
        Daily = Day
    }
}
