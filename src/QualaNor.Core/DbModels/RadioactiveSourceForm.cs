/*
 * Physical form of a radioactive source: Solid 0, Liquid 1 and Gas 2. Because Solid is 0, it is
 * what an unset value reads as.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

public enum RadioactiveSourceForm
{
    [Display(nameof(RadioactiveSourceForm_Solid), typeof(LocalizedText))]
    Solid,

    [Display(nameof(RadioactiveSourceForm_Liquid), typeof(LocalizedText))]
    Liquid,

    [Display(nameof(RadioactiveSourceForm_Gas), typeof(LocalizedText))]
    Gas,
}
