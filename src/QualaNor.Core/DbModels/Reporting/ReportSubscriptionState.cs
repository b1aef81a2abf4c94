/*
 * A subscription is in state None (0, the default) or Failed (1), each with localized display
 * text.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Reporting;

public enum ReportSubscriptionState
{
    [Display(nameof(ReportSubscriptionState_None), typeof(LocalizedText))]
    None,

    [Display(nameof(ReportSubscriptionState_Failed), typeof(LocalizedText))]
    Failed
}
