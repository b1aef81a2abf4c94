/*
 * Lists the two ways a widget shows a measurand, numeric or gauge, each with a localized display
 * name from LocalizedText.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Resources;

namespace QualaNor.Client.Shared.Enums
{
    public enum WidgetMeasurandDisplayMode
    {
        [Display(nameof(LocalizedText.WidgetMeasurandDisplayMode_Numeric), typeof(LocalizedText))]
        Numeric,
        [Display(nameof(LocalizedText.WidgetMeasurandDisplayMode_Gauge), typeof(LocalizedText))]
        Gauge
    }
}
