using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.Classes.Enums;

/// <summary>
/// Registration in the national register for radiation workers; None is zero.
/// </summary>
public enum NrrwStatus
{
    [Display(nameof(NrrwStatus_None), typeof(LocalizedText))]
    None,

    [Display(nameof(NrrwStatus_RegisteredByForm), typeof(LocalizedText))]
    RegisteredByForm,

    [Display(nameof(NrrwStatus_RegisteredByLetter), typeof(LocalizedText))]
    RegisteredByLetter,

    [Display(nameof(NrrwStatus_OptedOut), typeof(LocalizedText))]
    OptedOut
}
