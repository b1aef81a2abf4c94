/*
 * Four request states numbered by declaration order: Pending 0, Received 1, Complete 2 and Ignored
 * 3. Each Display attribute names its LocalizedText key with nameof, so renaming a resource entry
 * breaks compilation rather than the displayed label.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Abstract;

public enum SamplePointRequestState
{
    [Display(nameof(SamplePointRequestState_Pending), typeof(LocalizedText))]
    Pending,

    [Display(nameof(SamplePointRequestState_Received), typeof(LocalizedText))]
    Received,

    [Display(nameof(SamplePointRequestState_Complete), typeof(LocalizedText))]
    Complete,

    [Display(nameof(SamplePointRequestState_Ignored), typeof(LocalizedText))]
    Ignored
}
