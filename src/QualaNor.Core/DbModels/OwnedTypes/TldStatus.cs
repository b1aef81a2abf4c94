/*
 * Three TLD states, Lost 0, Estimate 1 and Damaged 2. Because Lost is 0, it is the default of an
 * unset value.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.OwnedTypes;

public enum TldStatus
{
    [Display(nameof(TldStatus_Lost), typeof(LocalizedText))]
    Lost,

    [Display(nameof(TldStatus_Estimate), typeof(LocalizedText))]
    Estimate,

    [Display(nameof(TldStatus_Damaged), typeof(LocalizedText))]
    Damaged
}
