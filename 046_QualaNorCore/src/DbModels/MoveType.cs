using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels;

/// <summary>
/// The enum itself also has a label, so it can show as a field caption as well as per value.
/// </summary>
[Display(nameof(MoveType), typeof(LocalizedText))]
public enum MoveType
{
    [Display(nameof(MoveType_Any), typeof(LocalizedText))]
    Any,

    [Display(nameof(MoveType_Issue), typeof(LocalizedText))]
    Issue,

    [Display(nameof(MoveType_Return), typeof(LocalizedText))]
    Return,

    [Display(nameof(MoveType_Transfer), typeof(LocalizedText))]
    Transfer
}
