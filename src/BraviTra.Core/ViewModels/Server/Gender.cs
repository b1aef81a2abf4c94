/*
 * Two values with localized labels; Male is 0 and so the default.
 */
using Sylenix.CS.Attributes;
using BraviTra.Core.Resources;

namespace BraviTra.Core.ViewModels.Server;

public enum Gender
{
    [Display(nameof(LocalizedText.Gender_Male), typeof(LocalizedText))]
    Male,

    [Display(nameof(LocalizedText.Gender_Female), typeof(LocalizedText))]
    Female,
}
