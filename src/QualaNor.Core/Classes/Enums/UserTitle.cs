/*
 * Lists the titles a user can carry. Each member's label comes from the LocalizedText entry its
 * Display attribute names.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.Classes.Enums;

/// <summary>
/// None is zero, so a user without a title shows none.
/// </summary>
public enum UserTitle
{
    /// <summary>
    /// None is the default value of an unset UserTitle field or property.
    /// </summary>
    [Display(nameof(UserTitle_None), typeof(LocalizedText))]
    None,

    [Display(nameof(UserTitle_Mr), typeof(LocalizedText))]
    Mr,

    [Display(nameof(UserTitle_Mrs), typeof(LocalizedText))]
    Mrs,

    [Display(nameof(UserTitle_Miss), typeof(LocalizedText))]
    Miss,

    [Display(nameof(UserTitle_Ms), typeof(LocalizedText))]
    Ms,

    [Display(nameof(UserTitle_Dr), typeof(LocalizedText))]
    Dr,

    [Display(nameof(UserTitle_Prof), typeof(LocalizedText))]
    Prof,

    [Display(nameof(UserTitle_Rev), typeof(LocalizedText))]
    Rev,

    [Display(nameof(UserTitle_Lord), typeof(LocalizedText))]
    Lord,

    [Display(nameof(UserTitle_Lady), typeof(LocalizedText))]
    Lady,

    /// <summary>
    /// The values are implicit and run from None 0 to Sis 10. New titles added at the end keep the
    /// existing numbers; inserting a title in the middle renumbers the ones after it.
    /// </summary>
    [Display(nameof(UserTitle_Sis), typeof(LocalizedText))]
    Sis
}
