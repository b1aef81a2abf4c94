/*
 * Enumerates how a measurand is displayed: Number and Bar carry localized display names, and the
 * last four members are aliases that share the values of Number, Bar, Normal and
 * AlternateMeasurements.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Resources;

namespace QualaNor.Client.Shared.Enums
{
    public enum MeasurandDisplayMode
    {
        [Display(nameof(LocalizedText.MeasurandDisplayMode_Number), typeof(LocalizedText))]
        Number,
        [Display(nameof(LocalizedText.MeasurandDisplayMode_Bar), typeof(LocalizedText))]
        Bar,
        Normal,
        AlternateMeasurements,

        ValueOnly = Number,
        ValueAndBar = Bar,
        Small = Normal,
        Large = AlternateMeasurements,
    }
}
