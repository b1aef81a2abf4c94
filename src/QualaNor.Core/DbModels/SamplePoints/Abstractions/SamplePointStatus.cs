/*
 * Sample point states numbered by declaration order: None 0, InProgress 1, Pending 2, Completed 3,
 * Faulted 4 and Cancelled 5. Because None is 0, it is the default for an unset value, and the
 * numbers place InProgress before Pending.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.SamplePoints.Abstractions;

public enum SamplePointStatus
{
    [Display(nameof(SamplePointStatus_None), typeof(LocalizedText))]
    None,

    [Display(nameof(SamplePointStatus_InProgress), typeof(LocalizedText))]
    InProgress,

    [Display(nameof(SamplePointStatus_Pending), typeof(LocalizedText))]
    Pending,

    [Display(nameof(SamplePointStatus_Completed), typeof(LocalizedText))]
    Completed,

    [Display(nameof(SamplePointStatus_Faulted), typeof(LocalizedText))]
    Faulted,

    [Display(nameof(SamplePointStatus_Cancelled), typeof(LocalizedText))]
    Cancelled
}
