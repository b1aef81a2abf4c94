/*
 * Three accounting choices, None 0, TldLegal 1 and EpdLegal 2, each tagged with a LocalizedText
 * display key.
 */
using Sylenix.CS.Attributes;

using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels;

public enum LegalDoseAccounting
{
    [Display("LegalDoseAccounting_None", typeof(LocalizedText))]
    None = 0,

    [Display("LegalDoseAccounting_TldLegal", typeof(LocalizedText))]
    TldLegal = 1,

    [Display("LegalDoseAccounting_EpdLegal", typeof(LocalizedText))]
    EpdLegal = 2
}
