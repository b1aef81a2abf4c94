/*
 * Three notification states, Pending 0, Sent 1 and Failed 2, numbered by declaration order. Each
 * Display attribute points at the LocalizedText resource key of the same name.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Abstract;

public enum NotificationState
{
    [Display(nameof(NotificationState_Pending), typeof(LocalizedText))]
    Pending,

    [Display(nameof(NotificationState_Sent), typeof(LocalizedText))]
    Sent,

    [Display(nameof(NotificationState_Failed), typeof(LocalizedText))]
    Failed
}
