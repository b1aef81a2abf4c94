/*
 * Two event states, Active (0) and Acknowledged (1), each naming its localized display text
 * through the Display attribute.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Abstract;

public enum EventStatus
{
    [Display(nameof(EventStatus_Active), typeof(LocalizedText))]
    Active,

    [Display(nameof(EventStatus_Acknowledged), typeof(LocalizedText))]
    Acknowledged
}
