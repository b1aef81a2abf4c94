/*
 * Two values, Male (0) and Female (1), each with a localized display name from the resource class.
 */
using Sylenix.CS.Attributes;
using DisplayAttribute = Sylenix.CS.Attributes.DisplayAttribute;
using QualaNor.Core.DbModels.Resources;

namespace QualaNor.Core.DbModels
{
    public enum Gender
    {
        [Display(nameof(LocalizedText.Gender_Male), typeof(LocalizedText))]
        Male,

        [Display(nameof(LocalizedText.Gender_Female), typeof(LocalizedText))]
        Female
    }
}
