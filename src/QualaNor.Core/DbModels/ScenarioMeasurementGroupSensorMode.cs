/*
 * Whether a scenario measurement group's sensors are Unlimited (0, the default) or Limited (1),
 * with localized labels.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

public enum ScenarioMeasurementGroupSensorMode
{
    [Display(nameof(ScenarioMeasurementGroupSensorMode_Unlimited), typeof(LocalizedText))]
    Unlimited,

    [Display(nameof(ScenarioMeasurementGroupSensorMode_Limited), typeof(LocalizedText))]
    Limited
}
